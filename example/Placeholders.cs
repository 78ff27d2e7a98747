/*
 * Builds the objects a scene would otherwise get from the inspector. New makes GameObjects and
 * adds a RectTransform first when a UI component or a RectTransform parent calls for one. Set
 * writes a field by name anywhere up the type chain, and Curve turns flat time/value pairs into
 * keyframes. FillAll walks every MonoBehaviour under the given roots and hands each to Fill. Fill
 * and Blank recurse: a blank component made for an unset reference is filled in turn, so its own
 * unset references get blanks beneath it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalaxyMerge.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GalaxyMerge.Example
{
    /// <summary>
    /// What the inspector would hold: objects made in code, private scene values set by name, and blank
    /// stand-ins for every reference a scene leaves unset.
    /// </summary>
    public static class Placeholders
    {
        /// <summary>
        /// DeclaredOnly limits each GetField/GetFields call to one class, so Set and Fill climb
        /// BaseType themselves; that is how they reach private fields declared in base classes.
        /// </summary>
        private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Fill changes only components from the assembly that declares SingletonBehaviour&lt;&gt;,
        /// so engine and library components keep their own defaults.
        /// </summary>
        private static readonly Assembly _gameAssembly = typeof(SingletonBehaviour<>).Assembly;

        // Abstract field types and the component a blank stands in with.
        private static readonly Dictionary<Type, Type> _concrete = new Dictionary<Type, Type>
        {
            { typeof(TMP_Text), typeof(TextMeshProUGUI) },
            { typeof(Graphic), typeof(Image) },
            { typeof(Collider2D), typeof(CircleCollider2D) },
            { typeof(Renderer), typeof(SpriteRenderer) }
        };

        public static GameObject New(string name, Transform parent = null, bool active = true, params Type[] components)
        {
            var go = new GameObject(name);
            // The RectTransform is added before parenting and before any other component, so UI
            // components land on an object that already has it.
            if (components.Any(IsUiType) || parent is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }

            // Activation is set before components are added, so with active false their Awake
            // waits until the object is activated.
            go.SetActive(active);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }

            // Transform types are filtered out because the object already has its transform (or
            // the RectTransform added above).
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                go.AddComponent(type);
            }

            return go;
        }

        /// <summary>
        /// Position is local, so with a parent it is relative to that parent.
        /// </summary>
        public static T New<T>(string name, Transform parent = null, Vector3 position = default) where T : Component
        {
            var go = New(name, parent, true, typeof(T));
            go.transform.localPosition = position;
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Only for types with a public parameterless constructor, such as Sprite or AudioClip; the
        /// name is what the screen printout shows for an image's sprite.
        /// </summary>
        public static T Named<T>(string name) where T : Object, new() => new T { name = name };

        /// <summary>
        /// Searches from the runtime type up through its bases, and the first class declaring the
        /// name wins. When no class in the chain has the field, MissingFieldException is thrown, so
        /// a renamed field fails while the scene is built instead of staying unset.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, FIELDS);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }

            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>
        /// Arguments are read as (time, value) pairs: Curve(0f, 0f, 1f, 1f) gives keys at (0, 0)
        /// and (1, 1). An odd trailing number is dropped by the integer division.
        /// </summary>
        public static AnimationCurve Curve(params float[] timeValuePairs)
        {
            var keys = new Keyframe[timeValuePairs.Length / 2];
            for (var i = 0; i < keys.Length; i++)
            {
                keys[i] = new Keyframe(timeValuePairs[2 * i], timeValuePairs[2 * i + 1]);
            }

            return new AnimationCurve(keys);
        }

        // The one generic pass: every game component under these roots gets a blank object for each unset
        // serialized or public reference, empty arrays and lists, and a rising 0..1 curve.
        public static void FillAll(IEnumerable<GameObject> roots)
        {
            // ToList takes the behaviours before any Fill runs, so blanks created (and already
            // filled) during the pass are not visited again.
            foreach (var behaviour in roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToList())
            {
                Fill(behaviour);
            }
        }

        /// <summary>
        /// Returns at once for types outside the game assembly, then walks the component's classes
        /// up to MonoBehaviour.
        /// </summary>
        private static void Fill(Component component)
        {
            if (component.GetType().Assembly != _gameAssembly)
            {
                return;
            }

            for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(FIELDS))
                {
                    // A field is filled only when it is public or [SerializeField], not readonly,
                    // and null. Value types box to non-null, so ints, floats and structs always
                    // keep their values. The blank is named after the field with leading
                    // underscores removed: _itemPrefab becomes itemPrefab. Fields for which Blank
                    // returns null stay null.
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly &&
                        field.GetValue(component) is null && Blank(field.FieldType, component.transform, field.Name.TrimStart('_')) is object blank)
                    {
                        field.SetValue(component, blank);
                    }
                }
            }
        }

        /// <summary>
        /// Picks a blank by field type, in this order: a rising curve, an empty array or
        /// List&lt;&gt; of engine objects, a named empty asset, a new child GameObject or
        /// Transform, and finally a component on a new child.
        /// </summary>
        private static object Blank(Type type, Transform parent, string name)
        {
            if (type == typeof(AnimationCurve))
            {
                return Curve(0f, 0f, 1f, 1f);
            }

            // Arrays and lists of other element types fall through and end up null, since they are
            // not components.
            if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) &&
                typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
            {
                return (IList)Activator.CreateInstance(type);
            }

            // Sprite, AudioClip and Material get an empty instance carrying the field's name.
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material))
            {
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }

            if (type == typeof(GameObject))
            {
                return New(name, parent);
            }

            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                // For RectTransform, the type is passed so that New adds it; New's component loop
                // skips it afterwards.
                return New(name, parent, true, type == typeof(RectTransform) ? new[] { typeof(RectTransform) } : Type.EmptyTypes).transform;
            }

            // Pooled objects only exist at run time; a scene never points at one.
            if (!typeof(Component).IsAssignableFrom(type) || typeof(IPoolable).IsAssignableFrom(type))
            {
                return null;
            }

            // Abstract types resolve through _concrete. An abstract type not in the table gets
            // null, as do non-Component classes and IPoolable types.
            var concrete = type.IsAbstract ? _concrete.GetValueOrDefault(type) : type;
            if (concrete == null)
            {
                return null;
            }

            // Selectable types also get an Image, added before the control, so a Button or Slider
            // has an Image on its object. Both count as UI, so New gives the object a
            // RectTransform.
            var components = typeof(Selectable).IsAssignableFrom(concrete) ? new[] { typeof(Image), concrete } : new[] { concrete };
            var component = New(name, parent, true, components).GetComponent(concrete);
            // The new component is filled in turn. Recursion stops at types outside the game
            // assembly and at fields that already hold a value.
            Fill(component);
            return component;
        }

        /// <summary>
        /// These types decide whether New adds a RectTransform; ScrollRect and RectTransform are
        /// matched exactly, while Graphic and Selectable also match subclasses.
        /// </summary>
        private static bool IsUiType(Type type) =>
            typeof(RectTransform) == type || typeof(Graphic).IsAssignableFrom(type) || typeof(Selectable).IsAssignableFrom(type) ||
            typeof(ScrollRect) == type;
    }
}
