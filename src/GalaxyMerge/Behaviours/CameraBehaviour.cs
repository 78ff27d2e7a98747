/*
 * Shakes the camera around the position it had at Awake, moving it in a random diagonal direction
 * scaled by an animation curve over the given duration. Only one shake runs at a time, and none
 * starts while the parallax is switching zones.
 */
using System.Collections;
using GalaxyMerge.Utils;
using GalaxyMerge.Visuals;
using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    public class CameraBehaviour : SingletonBehaviour<CameraBehaviour>
    {
        [SerializeField] private AnimationCurve curve;

        /// <summary>
        /// Captured in Awake; every shake offsets from it and restores it at the end.
        /// </summary>
        private Vector3 _originalPos;
        private bool _isShaking;

        private void Awake()
        {
            _originalPos = Cam.Transform.position;
        }

        private void Update()
        {
            // Pressing V triggers a one-second, full-strength shake.
            if (Input.GetKeyDown(KeyCode.V))
            {
                ShakeCamera(1f, 1f);
            }
        }

        public void ShakeCamera(float duration, float strength = 1f)
        {
            if (_isShaking || Parallax.Instance.IsSwitchingZone)
            {
                return;
            }
            // Strength is scaled down and capped: 2 becomes 0.7, while 3 would give 1.05 and is
            // capped at 0.75.
            strength *= 0.35f;
            strength = Mathf.Min(strength, 0.75f);
            StartCoroutine(Shake(strength, duration));
        }

        private IEnumerator Shake(float strength, float duration)
        {
            _isShaking = true;

            float t = 0f;

            float aX, aY;

            float applySignX = (Random.value < 0.5 ? -1 : 1);
            float applySignY = (Random.value < 0.5 ? -1 : 1);

            // aX lies in [0, 1] and aY = sqrt(1 + aX²) in [1, 1.414], e.g. aX 0.5 gives aY about
            // 1.118, so vertical movement is always at least as large as horizontal.
            aX = Random.value;
            aY = Mathf.Sqrt(1 + aX * aX);

            aX *= applySignX;
            aY *= applySignY;

            while (t <= 1f)
            {
                // t is normalised, reaching 1 after about duration seconds.
                t += Time.deltaTime / duration;

                float dX = curve.Evaluate(t) * strength * aX;
                float dY = curve.Evaluate(t) * strength * aY;
                // The offset is applied around _originalPos; z is kept.
                Cam.Transform.position = new Vector3(_originalPos.x + dX, _originalPos.y + dY, Cam.Transform.position.z);
                yield return null;
            }

            Cam.Transform.position = _originalPos;
            // Waits one more frame after restoring before clearing the flag, so a new shake cannot
            // start in the same frame.
            yield return null;

            _isShaking = false;
        }
    }
}
