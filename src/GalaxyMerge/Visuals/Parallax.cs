/*
 * Update moves every background layer down each frame, nearer layers faster, and wraps each one
 * back by one layer height. SwitchZone runs a coroutine that advances WaveData's zone and picks
 * the planet sprite for that zone. It then slides the planets in from above, holds them, slides
 * them out below, and only then calls the callback. Scrolling stays faster while IsSwitchingZone
 * is set.
 */
using System;
using System.Collections;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Visuals
{
    /// <summary>
    /// Scrolls the background layers and plays the planets fly-by between stages.
    /// </summary>
    public class Parallax : SingletonBehaviour<Parallax>
    {
        // Ordered far to near: each later layer scrolls faster.
        [SerializeField] private Transform[] _layers = new Transform[0];
        [SerializeField] private float _scrollSpeed = 0.5f;
        [SerializeField] private float _layerHeight = 20f;
        [SerializeField] private float _switchSpeedMultiplier = 6f;
        [SerializeField] private SpriteRenderer _planets;
        [SerializeField] private Sprite[] _zonePlanets = new Sprite[0];
        [SerializeField] private float _planetsDistance = 15f;
        [SerializeField] private float _planetsMoveTime = 2f;
        [SerializeField] private float _planetsStayTime = 1f;

        public event Action OnPlanetsAppear;
        public event Action OnPlanetsDisappear;

        public bool IsSwitchingZone { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            _planets.enabled = false;
        }

        private void Update()
        {
            // Layer i moves (i + 1) times this step. With speed 0.5 at 60 fps, layer 0 moves about
            // 0.0083 units a frame and layer 2 about 0.025. During a zone switch every layer is
            // _switchSpeedMultiplier times faster.
            float step = _scrollSpeed * (IsSwitchingZone ? _switchSpeedMultiplier : 1f) * Time.deltaTime;
            for (int i = 0; i < _layers.Length; i++)
            {
                Vector3 position = _layers[i].localPosition;
                position.y -= step * (i + 1);
                // Adding one height instead of resetting to 0 keeps the overshoot, so the layer
                // art must repeat every _layerHeight units to look seamless.
                if (position.y <= -_layerHeight)
                {
                    position.y += _layerHeight;
                }

                _layers[i].localPosition = position;
            }
        }

        public void SwitchZone(Action onSwitched)
        {
            StartCoroutine(SwitchZoneRoutine(onSwitched));
        }

        private IEnumerator SwitchZoneRoutine(Action onSwitched)
        {
            IsSwitchingZone = true;
            WaveData.Data.ZoneIndex++;
            Debug.Log("Zone switch: zone " + WaveData.Data.ZoneIndex);
            if (_zonePlanets.Length > 0)
            {
                // The zone is advanced first, so the new zone's sprite is picked. The modulo
                // cycles the sprites: with 3 sprites, zone 4 uses sprite 1.
                _planets.sprite = _zonePlanets[WaveData.Data.ZoneIndex % _zonePlanets.Length];
            }

            _planets.enabled = true;
            OnPlanetsAppear?.Invoke();
            yield return MovePlanets(_planetsDistance, 0f);
            yield return new WaitForSeconds(_planetsStayTime);
            yield return MovePlanets(0f, -_planetsDistance);
            _planets.enabled = false;
            OnPlanetsDisappear?.Invoke();

            IsSwitchingZone = false;
            onSwitched();
        }

        private IEnumerator MovePlanets(float fromY, float toY)
        {
            // t grows by this frame's share of _planetsMoveTime, so each slide takes about that
            // many seconds at any frame rate.
            for (float t = 0f; t < 1f; t += Time.deltaTime / _planetsMoveTime)
            {
                _planets.transform.localPosition = new Vector3(0f, Mathf.Lerp(fromY, toY, t), 0f);
                yield return null;
            }
        }
    }
}
