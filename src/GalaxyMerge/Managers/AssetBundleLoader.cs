/*
 * Loads a group of assets from one of three sources picked by _type and serves them by name
 * afterwards. Load starts the work and stores the caller's callback. That callback runs at once
 * for local Resources, from OnLoaded when a StreamingAssets bundle file finishes, or from the
 * download callback for a URL. LoadAsset then searches the Resources objects or asks the loaded
 * bundle.
 */
using System;
using GalaxyMerge.Utils;
using JetBrains.Annotations;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Tools/Asset Bundle Loader")]
    public class AssetBundleLoader : ScriptableObject, ILoadable
    {
        [SerializeField] private LoadType _type;
        [SerializeField] private string _path;
        [SerializeField] private string _localResourcesPath;

        private AssetBundle _bundle;
        private UnityEngine.Object[] _objects = Array.Empty<UnityEngine.Object>();

        private Action _onLoadCallback;
        public bool IsLoaded { get; private set; }

        private AssetBundleCreateRequest _request;

        public void Load(Action onFinish)
        {
            // Only bundle sources set _bundle, so this shortcut applies to File and Url loads. A
            // LocalResources loader reloads its folder on each call.
            if (_bundle != null)
            {
                onFinish();
                return;
            }

            _onLoadCallback = onFinish;
            
            switch (_type)
            {
                case LoadType.LocalResources:
                    IsLoaded = true;
                    if (!string.IsNullOrEmpty(_localResourcesPath))
                    {
                        // An empty path leaves _objects as an empty array, so every lookup returns
                        // null.
                        _objects = Resources.LoadAll(_localResourcesPath);
                    }
                    
                    onFinish();
                    break;
                
                case LoadType.File:
                    _request = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + "/" + _path);
                    _request.completed += OnLoaded;
                    break;
                
                case LoadType.Url:
                    // A null bundle leaves the loader unloaded; the caller is told either way.
                    SwiftRoutine.DownloadAssetBundle(_path, bundle =>
                    {
                        if (bundle != null)
                        {
                            IsLoaded = true;
                            _bundle = bundle;
                        }
                        _onLoadCallback();
                    });
                    break;
            }
        }

        private void OnLoaded(AsyncOperation operation)
        {
            // When the request completes in the editor outside play mode, nothing is stored and
            // the callback is not called.
            if (Application.isEditor && !Application.isPlaying)
                return;
            
            if (_request.assetBundle != null)
            {
                this._bundle = _request.assetBundle;
            }
            
            // IsLoaded follows isDone even when the file yielded no bundle.
            IsLoaded = operation.isDone;
            _onLoadCallback();
        }

        public T LoadAsset<T>(string assetName) where T : UnityEngine.Object
        {
            if (_type == LoadType.LocalResources)
            {
                // The first object whose name matches wins, and the as cast yields null when that
                // object is not a T.
                foreach (var obj in _objects)
                {
                    if (obj.name == assetName)
                        return obj as T;
                }

                return null;
            }

            // Needs a bundle from a finished File or Url load.
            return _bundle.LoadAsset<T>(assetName);
        }

        public enum LoadType
        {
            Url,
            File,
            LocalResources
        }
    }
}
