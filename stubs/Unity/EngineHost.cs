// Stand-in for the Unity engine (not available here): the player loop, driven frame by frame by the host
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Component> _components = new List<Component>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> _invokes = new List<InvokeCall>();
        private static readonly List<(Object target, float time)> _destroyQueue = new List<(Object, float)>();
        private static readonly List<AsyncOperation> _operations = new List<AsyncOperation>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>();
        private static string _resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static bool _buildingScene;

        public static IReadOnlyList<GameObject> AllObjects => _objects.Where(go => go.InScene).ToList();
        public static bool QuitRequested { get; internal set; }

        public static string ResourcesFolder
        {
            get => _resourcesFolder;
            set
            {
                _resourcesFolder = value;
                Resources.ClearCache();
            }
        }

        internal static IReadOnlyDictionary<string, Object> RegisteredResources => _registered;
        internal static IEnumerable<Component> Components => _components;

        public static void RegisterResource(string path, Object asset) => _registered[path] = asset;

        public static void SetPersistentDataPath(string path)
        {
            Application.persistentDataPath = Path.GetFullPath(path);
            PlayerPrefs.Unload();
        }

        // A GameObject outside the scene, as a prefab asset is: its components get no messages, Find does not
        // see it, Instantiate clones it into the scene. Parent children to it before adding their components.
        public static GameObject CreatePrefab(string name) => new GameObject(name) { _isPrefab = true };

        // Runs the scene construction with messages held back, then sends Awake and OnEnable to everything
        // built, in creation order, as Unity does once a scene is loaded.
        public static void BuildScene(Action build)
        {
            _buildingScene = true;
            try
            {
                build();
            }
            finally
            {
                _buildingScene = false;
            }

            foreach (var go in _objects.Where(go => go.transform.parent is null).ToList())
            {
                Refresh(go);
            }
        }

        /// <summary>
        /// Time moves on only by the deltaTime the host passes, not by real elapsed time as in
        /// Unity.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            // Every pending AsyncOperation completes at once at the next step, unlike Unity, where
            // loading can span several frames.
            foreach (var operation in _operations.ToList())
            {
                operation.Complete();
                _operations.Remove(operation);
            }

            RunStarts();
            while (Time.BeginFixedStep())
            {
                SendToRunning("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.EndFixedStep();
                RunStarts();
            }

            SendToRunning("Update");
            RunCoroutines();
            RunInvokes();
            SendToRunning("LateUpdate");
            foreach (var entry in _destroyQueue.Where(e => e.time <= Time.time).ToList())
            {
                _destroyQueue.Remove(entry);
                DestroyNow(entry.target);
            }

            Input.EndFrame();
        }

        public static void SendApplicationPause(bool paused) => SendToAwake("OnApplicationPause", paused);

        public static void SendApplicationQuit() => SendToAwake("OnApplicationQuit");

        internal static void Register(GameObject go) => _objects.Add(go);

        internal static void Register(Component component) => _components.Add(component);

        internal static void Unregister(Component component) => _components.Remove(component);

        internal static void AddOperation(AsyncOperation operation) => _operations.Add(operation);

        private static bool IsRunning(Component c) =>
            c is MonoBehaviour mb && mb._enabledSent && mb._started && !mb._destroyed;

        private static void RunStarts()
        {
            foreach (var c in _components.ToList())
            {
                if (c is MonoBehaviour mb && !mb._started && mb._enabledSent && !mb._destroyed)
                {
                    mb._started = true;
                    Send(mb, "Start");
                }
            }
        }

        private static void SendToRunning(string message)
        {
            foreach (var c in _components.ToList())
            {
                if (IsRunning(c))
                {
                    Send(c, message);
                }
            }
        }

        private static void SendToAwake(string message, params object[] args)
        {
            foreach (var c in _components.ToList())
            {
                if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed && mb.gameObject.activeInHierarchy)
                {
                    Send(mb, message, args);
                }
            }
        }

        // Awake, OnEnable and OnDisable for a GameObject's subtree (or one of its components) after its active,
        // enabled or parent state changed.
        internal static void Refresh(GameObject go, Component only = null)
        {
            if (_buildingScene)
            {
                return;
            }

            foreach (var c in only is null ? go._components.ToList() : new List<Component> { only })
            {
                if (!(c is MonoBehaviour mb) || mb._destroyed)
                {
                    continue;
                }

                if (!go.activeInHierarchy || !go.InScene)
                {
                    Disable(mb);
                    continue;
                }

                if (!mb._awoken)
                {
                    mb._awoken = true;
                    Send(mb, "Awake");
                }

                if (!mb.enabled)
                {
                    if (mb._enabledSent)
                    {
                        mb._enabledSent = false;
                        Send(mb, "OnDisable");
                    }
                }
                else if (!mb._enabledSent && go.activeInHierarchy && go.InScene)
                {
                    mb._enabledSent = true;
                    Send(mb, "OnEnable");
                }
            }

            if (only is null)
            {
                foreach (var child in go.transform._children.ToList())
                {
                    Refresh(child.gameObject);
                }
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            if (mb._enabledSent)
            {
                mb._enabledSent = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void QueueDestroy(Object target, float delay)
        {
            if (!(target is null))
            {
                _destroyQueue.Add((target, Time.time + delay));
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target is null || target._destroyed)
            {
                return;
            }

            if (target is GameObject go)
            {
                foreach (var child in go.transform._children.ToList())
                {
                    DestroyNow(child.gameObject);
                }

                foreach (var c in go._components.ToList())
                {
                    DestroyComponent(c);
                }

                go.transform.SetParentInternal(null, false);
                _objects.Remove(go);
            }
            else if (target is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (target is Component c)
            {
                DestroyComponent(c);
                c._gameObject._components.Remove(c);
            }
            else if (target is ScriptableObject so)
            {
                Send(so, "OnDisable");
                Send(so, "OnDestroy");
                ScriptableObject.Live.Remove(so);
            }

            target._destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                CancelInvoke(mb);
                if (mb._awoken)
                {
                    Send(mb, "OnDestroy");
                }
            }

            _components.Remove(c);
            c._destroyed = true;
        }

        // Calls a Unity message by name: private or public, declared anywhere in the class hierarchy,
        // with or without its parameters. An exception is logged and the loop goes on.
        internal static object Send(Object target, string message, params object[] args)
        {
            var method = FindMethod(target.GetType(), message, args.Length) ?? (args.Length > 0 ? FindMethod(target.GetType(), message, 0) : null);
            if (method is null)
            {
                return null;
            }

            try
            {
                var result = method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }

                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (_methods.TryGetValue(key, out var method))
            {
                return method;
            }

            for (var t = type; method is null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethod);
            }

            return _methods[key] = method;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            _coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in _coroutines.Where(c => ReferenceEquals(c.Owner, owner)))
            {
                c.Stopped = true;
            }
        }

        private static void RunCoroutines()
        {
            foreach (var c in _coroutines.ToList())
            {
                if (!c.Finished && c.IsReady())
                {
                    Advance(c);
                }
            }

            _coroutines.RemoveAll(c => c.Finished);
        }

        private static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = c.Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }

                if (!more)
                {
                    c.Done = true;
                    foreach (var waiter in c.Waiters.Where(w => !w.Finished))
                    {
                        Advance(waiter);
                    }

                    return;
                }

                var current = c.Routine.Current;
                if (current is IEnumerator nested)
                {
                    current = StartCoroutine(c.Owner, nested);
                }

                c.Wait(current);
                if (current is Coroutine child)
                {
                    if (!child.Done)
                    {
                        child.Waiters.Add(c);
                        return;
                    }

                    continue;
                }

                return;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) =>
            _invokes.Add(new InvokeCall { Owner = owner, Method = method, Time = Time.time + delay, Frame = Time.frameCount });

        internal static void CancelInvoke(MonoBehaviour owner) => _invokes.RemoveAll(i => ReferenceEquals(i.Owner, owner));

        private static void RunInvokes()
        {
            foreach (var call in _invokes.Where(i => i.Time <= Time.time && i.Frame < Time.frameCount).OrderBy(i => i.Time).ToList())
            {
                _invokes.Remove(call);
                if (call.Owner)
                {
                    Send(call.Owner, call.Method);
                }
            }
        }

        private class InvokeCall
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public int Frame;
        }
    }
}
