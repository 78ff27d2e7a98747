/*
 * Schedule wraps an action in a delay routine. DownloadAssetBundle fetches the bytes with one
 * shared HttpClient, polls the task every frame, and builds the bundle on Unity's main thread
 * before calling back.
 */
using System;
using System.Collections;
using System.Net.Http;
using UnityEngine;

namespace GalaxyMerge.Utils
{
    /// <summary>
    /// Runs coroutines for code that is not a MonoBehaviour, on a hidden object of its own.
    /// </summary>
    public static class SwiftRoutine
    {
        private static RoutineRunner _runner;
        private static readonly HttpClient _http = new HttpClient();

        private static RoutineRunner Runner
        {
            get
            {
                // Unity's == also treats a destroyed runner as null, for example after its scene
                // unloads, and a new runner is created then.
                if (_runner == null)
                {
                    _runner = new GameObject("SwiftRoutine").AddComponent<RoutineRunner>();
                }

                return _runner;
            }
        }

        public static Coroutine Start(IEnumerator routine)
        {
            return Runner.StartCoroutine(routine);
        }

        public static void Schedule(Action action, float delay)
        {
            Start(Delayed(action, delay));
        }

        // Passes null when the download or the bundle fails.
        public static void DownloadAssetBundle(string url, Action<AssetBundle> onDone)
        {
            Start(Download(url, onDone));
        }

        private static IEnumerator Delayed(Action action, float delay)
        {
            // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the action waits
            // until time runs again.
            yield return new WaitForSeconds(delay);
            action();
        }

        private static IEnumerator Download(string url, Action<AssetBundle> onDone)
        {
            var task = _http.GetByteArrayAsync(url);
            // The task runs off the main thread. Checking it once per frame keeps LoadFromMemory
            // and the callback on the main thread, where Unity's API must be used.
            while (!task.IsCompleted)
            {
                yield return null;
            }

            AssetBundle bundle = null;
            if (task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
            {
                bundle = AssetBundle.LoadFromMemory(task.Result);
            }
            else
            {
                Debug.LogError("Can't download asset bundle " + url + ": " + task.Exception?.GetBaseException().Message);
            }

            onDone(bundle);
        }

        private class RoutineRunner : MonoBehaviour
        {
        }
    }
}
