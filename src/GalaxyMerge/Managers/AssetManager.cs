/*
 * Collects the config objects from Resources/Configs and the asset loaders from
 * Resources/AssetLoaders, registers them all with LoadingManager and starts loading. It also
 * indexes the loaders by asset name for GetLoader.
 */
using System.Collections.Generic;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    public static class AssetManager
    {
        private const string LOADERS_DIR = "AssetLoaders";
        private const string CONFIGS_DIR = "Configs";
        private static readonly Dictionary<string, AssetBundleLoader> _loaders = new Dictionary<string, AssetBundleLoader>();
        public static AssetBundleLoader GetLoader(string name)
        {
            if (!_loaders.TryGetValue(name, out var loader))
            {
                Debug.LogError("Asset loader with name " + name + " not found! Put it inside Resources/AssetLoaders folder!");
                return null;
            }

            return loader;
        }
        public static void LoadConfigsAndAssets(System.Action onLoadCompleted, bool loadConfigs = false)
        {
            // Clearing first lets a repeated call rebuild the index from scratch.
            _loaders.Clear();
            var configs = Resources.LoadAll<DownloadableObject>(CONFIGS_DIR);
            var loaders = Resources.LoadAll<AssetBundleLoader>(LOADERS_DIR);
            foreach (var item in configs)
            {
                // With loadConfigs false, the default, every config is set to use its local data.
                item.UseLocalData = !loadConfigs;
                LoadingManager.Register(item);
            }
            foreach (var item in loaders)
            {
                LoadingManager.Register(item);
                // A duplicate name is still registered for loading, but only the first loader with
                // that name is kept in the index.
                if (_loaders.ContainsKey(item.name))
                {
                    Debug.LogError("Can't have asset loaders with the same name - " + item.name);
                }
                else
                {
                    _loaders.Add(item.name, item);
                }
            }
            
            LoadingManager.StartLoading(onLoadCompleted);
        }
    }
}
