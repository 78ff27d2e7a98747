// Stand-in for the Unity engine (not available here): Object with Instantiate (serialization-like cloning), Destroy and Find
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    public class Object
    {
        private static int _nextId;

        [NonSerialized] private readonly int _instanceId = ++_nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] private string _name = "";

        public string name
        {
            get => this is Component c && !(c._gameObject is null) ? c._gameObject.name : _name;
            set
            {
                if (this is Component c && !(c._gameObject is null))
                {
                    c._gameObject.name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Clone(original, parent, worldPositionStays);

        public static void Destroy(Object obj) => EngineHost.QueueDestroy(obj, 0f);

        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            var found = new List<Object>();
            foreach (var go in EngineHost.AllObjects)
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }

                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }

                found.AddRange(go._components.Where(type.IsInstanceOfType));
            }

            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                found.AddRange(ScriptableObject.Live.Where(so => !so._destroyed && type.IsInstanceOfType(so)));
            }

            return found.ToArray();
        }

        public static bool operator ==(Object x, Object y)
        {
            var xNull = x is null || x._destroyed;
            var yNull = y is null || y._destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !(exists is null) && !exists._destroyed;

        public override bool Equals(object other) => ReferenceEquals(this, other) || (other is null && _destroyed);

        public override int GetHashCode() => _instanceId;

        public override string ToString() => $"{name} ({GetType().FullName})";
    }

    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> Live = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = Construct(type);
            Awaken(so);
            return so;
        }

        internal static ScriptableObject Construct(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Live.Add(so);
            return so;
        }

        internal static void Awaken(ScriptableObject so)
        {
            EngineHost.Send(so, "Awake");
            EngineHost.Send(so, "OnEnable");
        }
    }

    /// <summary>
    /// Copies what Unity's serializer would: the fields of engine components, the public and [SerializeField]
    /// fields of game types, deep for arrays, lists and [Serializable] classes. References to objects inside the
    /// cloned hierarchy are re-pointed to their clones.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Assembly _engineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> _fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.Construct(so.GetType());
                map[so] = copy;
                CopyFields(so, copy, map);
                copy.name = so.name + "(Clone)";
                ScriptableObject.Awaken(copy);
                return copy;
            }

            var source = original as GameObject ?? ((Component)original).gameObject;
            var root = CloneHierarchy(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }

            root.name = source.name + "(Clone)";
            if (!(parent is null))
            {
                root.transform.SetParentInternal(parent, worldPositionStays);
            }

            if (parent is null || worldPositionStays)
            {
                root.transform.position = source.transform.position;
            }

            EngineHost.Refresh(root);
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform);
            clone.layer = source.layer;
            clone.tag = source.tag;
            clone._activeSelf = source._activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var component in source._components.Skip(1))
            {
                var copy = (Component)New(component.GetType());
                clone.Attach(copy);
                map[component] = copy;
            }

            foreach (var child in source.transform._children)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParentInternal(clone.transform, false);
            }

            return clone;
        }

        private static FieldInfo[] FieldsOf(Type type)
        {
            if (_fieldCache.TryGetValue(type, out var fields))
            {
                return fields;
            }

            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && CanCopy(f.FieldType) &&
                                (t.Assembly == _engineAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField)))));
            }

            return _fieldCache[type] = list.ToArray();
        }

        private static bool CanCopy(Type t)
        {
            // Any struct passes here, while Unity's serializer takes a struct defined by the game
            // only when it is marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }

            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
            {
                return false;
            }

            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && CanCopy(t.GetElementType());
            }

            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return CanCopy(t.GetGenericArguments()[0]);
            }

            return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == _engineAssembly;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var field in FieldsOf(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null reference stays null in the clone, whereas Unity's serializer fills a
                // null field of a [Serializable] class type with a new instance.
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var clone) ? clone : obj;
                case string _:
                    return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }

                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }

                    return listCopy;
            }

            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == _engineAssembly))
            {
                return value;
            }

            var copy = type.IsValueType ? value : New(type);
            // Nested class values are copied to any depth here; Unity's serializer stops at ten
            // levels of nesting.
            CopyFields(value, copy, map);
            return copy;
        }

        // Like Unity's serializer, a class without a parameterless constructor is made without one.
        private static object New(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
    }
}
