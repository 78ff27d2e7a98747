/*
 * Spawns floating text labels from a pool and animates them on each DoUpdate. Each drop starts at
 * a position with a scaled velocity, is slowed by its drag factor per update and fades along an
 * alpha curve over its lifetime. Once its timer runs out it is hidden and unlisted. Init builds
 * the pool and must run before DropText; Prepare empties the active list and resets the pool.
 */
using System.Collections.Generic;
using GalaxyMerge.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.Controllers
{
    public class TextDropController : SingletonBehaviour<TextDropController>, IGlobalControllerListener
    {
        [SerializeField] private int _poolCapacity = 100;

        [SerializeField] private TextMeshPro _textPrefab;

        [SerializeField] private RandomFloat _velocityRange;
        [SerializeField] private RandomFloat _dragRange;
        [SerializeField] private RandomFloat _durationRange;
        [SerializeField] private AnimationCurve _alphaCurve;

        private readonly List<TextHolder> _activeTexts = new(100);

        private Pool<TextHolder> _textPool;

        public void SaveProfile()
        {
        }

        public void Init(GlobalController controller)
        {
            _textPrefab.gameObject.SetActive(false);
            _textPool = new Pool<TextHolder>(() => new TextHolder(Instantiate(_textPrefab)), _poolCapacity);
        }

        public TextHolder DropText(string message, Color color, Vector3 position, Vector2 velocity,
            float fontSize = 1, float duration = 1)
        {
            var text = _textPool.Pick();
            // The fontSize argument multiplies the holder's base font size, and duration scales
            // the _durationRange value, e.g. 0.8 × 1.5 gives 1.2 seconds.
            text.SetUp(message, color, position, velocity * GetSpeed(), _dragRange.Value, _durationRange.Value * duration, fontSize);
            _activeTexts.Add(text);
            return text;
        }

        public float GetSpeed()
        {
            return _velocityRange.Value;
        }

        public void Prepare()
        {
            _activeTexts.Clear();
            _textPool.Reset();
        }

        public void DoUpdate()
        {
            var dt = Time.deltaTime;
            var dirty = false;
            foreach (var text in _activeTexts)
            {
                var p = (Vector2)text.Transform.position;
                if (text.IsShaking)
                    p = text.StartPoint + Random.insideUnitCircle * Random.Range(0.05f, 0.1f);

                p += text.Velocity * dt;
                text.Velocity *= text.Drag;
                text.Transform.position = p;
                text.Timer -= dt;
                // Fraction of life left, going from 1 down to 0. E.g. duration 2 after 0.5 seconds
                // leaves 1.5 / 2 = 0.75 for the curve.
                var remaining = text.Timer / text.Duration;
                text.Text.color = text.Text.color.SetAlpha(_alphaCurve.Evaluate(remaining));
                if (text.Timer <= 0)
                {
                    dirty = true;
                    text.IsActive = false;
                    text.Text.gameObject.SetActive(false);
                }
            }

            // Expired texts are removed after the loop so the list is not modified during the
            // foreach.
            if (dirty)
                _activeTexts.RemoveAll(t => !t.IsActive);
        }
    }
}
