/*
 * Loads the registered ILoadable items in sequence, reporting progress as a fraction, then raising
 * OnFinished and the caller's callback after the last one reports done.
 */
using System;
using System.Collections.Generic;
using SwiftGoogleSheetParser;

namespace GalaxyMerge.Utils
{
    public static class LoadingManager
    {
        private static readonly List<ILoadable> _loadables = new List<ILoadable>();

        public static event Action<float> OnProgressChanged;
        public static event Action OnFinished;

        // Registered items are kept, so a later StartLoading loads them all again.
        public static void Register(ILoadable loadable)
        {
            // A duplicate registration is ignored, so each item loads once per StartLoading.
            if (!_loadables.Contains(loadable))
            {
                _loadables.Add(loadable);
            }
        }

        public static void StartLoading(Action onLoadCompleted)
        {
            // Loads from a copy, so items registered mid-load wait for the next StartLoading.
            LoadNext(_loadables.ToArray(), 0, onLoadCompleted);
        }

        // Items load one after another: each one's finish callback starts the next.
        private static void LoadNext(ILoadable[] loadables, int index, Action onLoadCompleted)
        {
            // With four items, progress reads 0, 0.25, 0.5, 0.75, then 1; an empty list reports 1
            // at once.
            OnProgressChanged?.Invoke(loadables.Length == 0 ? 1f : (float) index / loadables.Length);
            if (index >= loadables.Length)
            {
                OnFinished?.Invoke();
                onLoadCompleted?.Invoke();
                return;
            }

            // An item that never calls back stalls the chain.
            loadables[index].Load(() => LoadNext(loadables, index + 1, onLoadCompleted));
        }
    }
}
