// Stand-in for the Unity engine (not available here): Transform hierarchy in 2D (rotation only about z)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Vector3 _localScale = Vector3.one;
        private Vector3 _localEulerAngles;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent is null ? this : _parent.root;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Vector3 position
        {
            get => _parent is null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 lossyScale => _parent is null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 eulerAngles
        {
            // Parent and local angles are added without wrapping, so the result can leave the 0 to
            // 360 range that Unity's eulerAngles always returns.
            get => _parent is null ? _localEulerAngles : _parent.eulerAngles + _localEulerAngles;
            set => _localEulerAngles = _parent is null ? value : value - _parent.eulerAngles;
        }

        public void Rotate(Vector3 eulers) => _localEulerAngles += eulers;

        public Vector3 TransformPoint(Vector3 point) => position + RotateZ(Vector3.Scale(lossyScale, point), eulerAngles.z);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = RotateZ(point - position, -eulerAngles.z);
            var scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float value, float by) => by == 0f ? 0f : value / by;

        private static Vector3 RotateZ(Vector3 v, float degrees)
        {
            var cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
            var sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            SetParentInternal(parent, worldPositionStays);
            EngineHost.Refresh(gameObject);
        }

        internal void SetParentInternal(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, _parent) || (!(parent is null) && parent.IsChildOf(this)))
            {
                return;
            }

            var worldPosition = position;
            var worldScale = lossyScale;
            var worldEuler = eulerAngles;
            _parent?._children.Remove(this);
            _parent = parent;
            _parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                eulerAngles = worldEuler;
                var parentScale = _parent is null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y),
                    Divide(worldScale.z, parentScale.z));
            }
        }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; !(t is null); t = t._parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }

            return false;
        }

        // Adding a RectTransform to a GameObject replaces its Transform, as in Unity.
        internal void ReplaceWith(RectTransform rect)
        {
            rect._gameObject = gameObject;
            rect._localPosition = _localPosition;
            rect._localScale = _localScale;
            rect._localEulerAngles = _localEulerAngles;
            rect._parent = _parent;
            rect._children = _children;
            foreach (var child in _children)
            {
                child._parent = rect;
            }

            if (!(_parent is null))
            {
                _parent._children[_parent._children.IndexOf(this)] = rect;
            }

            gameObject._components[0] = rect;
            EngineHost.Unregister(this);
            EngineHost.Register(rect);
            _destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        private Vector2 _sizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        /// <summary>
        /// Only the height is filled, from sizeDelta.y; Unity's rect also has a width and a
        /// position, and takes anchors and the parent's size into account.
        /// </summary>
        public Rect rect => new Rect { height = _sizeDelta.y };
    }
}
