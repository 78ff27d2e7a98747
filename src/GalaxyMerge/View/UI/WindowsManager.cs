using System.Collections.Generic;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.View.UI
{
    /// <summary>
    /// Registers and initialises every window before any Start runs: the listed ones and those
    /// under this object, inactive ones included.
    /// </summary>
    public class WindowsManager : SingletonBehaviour<WindowsManager>
    {
        [SerializeField] private List<Window> _windows = new List<Window>();

        protected override void Awake()
        {
            base.Awake();
            foreach (var window in GetComponentsInChildren<Window>(true))
            {
                if (!_windows.Contains(window)) _windows.Add(window);
            }

            foreach (var window in _windows)
            {
                window.Initialize();
            }
        }

        // The game screen is always up, so only the other windows count.
        public bool AnyWindowsActive()
        {
            foreach (var window in _windows)
            {
                if (window.IsShown && !(window is GamePlayWindow))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
