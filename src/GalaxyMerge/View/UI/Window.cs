using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalaxyMerge.View.UI
{
    /// <summary>
    /// A screen or popup. Windows are registered by their window type, one instance per type, and
    /// shown by activating their object.
    /// </summary>
    public abstract class Window : MonoBehaviour
    {
        private static readonly Dictionary<Type, Window> _windows = new Dictionary<Type, Window>();

        public static event Action<Window> OnWindowShownGlobal;
        public static event Action<Window> OnWindowHiddenGlobal;

        [SerializeField] protected float _fadeTime = 0.3f;
        [SerializeField] protected AnimationCurve _hideCurve;

        protected Vector3 _originalPos;
        private bool _initialized;

        protected Transform Rect => transform;
        public bool IsShown { get; private set; }

        public static T Get<T>() where T : Window
        {
            return _windows.TryGetValue(typeof(T), out var window) ? (T) window : null;
        }

        public static void Show<T>() where T : Window
        {
            Get<T>().Show();
        }

        // Called by WindowsManager at start; registers the window and runs Init once. A window
        // whose object is active in the scene starts shown.
        internal void Initialize()
        {
            _windows[GetWindowType()] = this;
            if (_initialized) return;
            _initialized = true;
            IsShown = gameObject.activeSelf;
            _originalPos = Rect.position;
            Init();
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            IsShown = true;
            OnShow();
            OnWindowShownGlobal?.Invoke(this);
        }

        public void Hide()
        {
            if (!IsShown) return;
            IsShown = false;
            OnHide();
            gameObject.SetActive(false);
            // Back to the game screen alone: it counts as shown again (play input comes back), before
            // the hidden event so that what pauses on a shown window still resumes on this one hiding.
            var game = Get<GamePlayWindow>();
            if (game != null && game != this && game.IsShown && !WindowsManager.Instance.AnyWindowsActive())
            {
                OnWindowShownGlobal?.Invoke(game);
            }

            OnWindowHiddenGlobal?.Invoke(this);
        }

        public void HideActiveWindows()
        {
            foreach (var window in new List<Window>(_windows.Values))
            {
                window.Hide();
            }
        }

        protected abstract Type GetWindowType();

        protected virtual void Init()
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }
    }
}
