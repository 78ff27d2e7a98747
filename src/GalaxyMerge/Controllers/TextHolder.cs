/*
 * Wraps one pooled TextMeshPro label with the motion and timing state that TextDropController
 * reads and updates each frame. SetUp fills it for a new drop, and the pool hooks show or hide the
 * label and toggle IsActive.
 */
using GalaxyMerge.Utils;
using TMPro;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    public class TextHolder : IPoolable
    {
        private const string EMPTY = "";

        public float Drag = 0.1f;
        public TextMeshPro Text;

        public float Duration;
        public float Timer;

        public Transform Transform;

        public bool IsActive;

        public float Gravity;

        public Vector2 Velocity;

        public bool IsShaking;

        private float _fontSize;

        public Vector2 StartPoint;

        public TextHolder(TextMeshPro text)
        {
            Text = text;
            Text.text = EMPTY;
            Transform = text.transform;
            // Font size at creation, so each SetUp scales from the prefab size instead of
            // compounding earlier scales.
            _fontSize = text.fontSize;
        }

        public void SetUp(string msg, Color color, Vector2 position, Vector2 velocity, float drag, float duration,
            float fontScale)
        {
            // StartPoint keeps the spawn position as the anchor that shaking jitters around.
            StartPoint = position;
            Text.text = msg;
            Text.color = color;
            Transform.position = position;
            Velocity = velocity;
            Drag = drag;
            Duration = duration;
            Timer = duration;
            Text.fontSize = _fontSize * fontScale;
        }

        /// <summary>
        /// IsActive serves as the in-use flag reported to the pool; the controller also clears it
        /// directly when a text expires.
        /// </summary>
        public bool IsBeingUsed()
        {
            return IsActive;
        }

        public void PickFromPool()
        {
            Text.gameObject.SetActive(true);
            IsActive = true;
            IsShaking = false;
        }

        #region Poolable

        public void Init()
        {
        }

        public void Reset()
        {
            Text.gameObject.SetActive(false);
            IsShaking = false;
            IsActive = false;
        }

        #endregion
    }
}
