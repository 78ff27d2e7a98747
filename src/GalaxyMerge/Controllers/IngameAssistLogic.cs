/*
 * While active, counts the seconds during which no key or button is held and nothing is dragged.
 * Once _idleSeconds pass with the hangar shown, it looks among slotted aircraft for two of the
 * same level below the top level. It then plays the finger drag animation from one of them to the
 * other. Any input or drag resets the count.
 */
using System.Collections.Generic;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Managers;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    /// <summary>
    /// Hints a merge with the finger when the player has been idle with a mergeable pair in the hangar.
    /// </summary>
    public class IngameAssistLogic : SingletonBehaviour<IngameAssistLogic>
    {
        [SerializeField] private float _idleSeconds = 10f;
        [SerializeField] private float _fingerSpeed = 1f;

        private bool _active;
        private float _idleTime;

        public void ActivateAssistLogic(bool activate)
        {
            // Resets the count so that each activation waits the full idle time.
            _active = activate;
            _idleTime = 0f;
        }

        private void Update()
        {
            if (!_active) return;

            // Input.anyKey also reports held mouse buttons, so touching the screen keeps the timer
            // at zero.
            if (Input.anyKey || AircraftController.Instance.Merger.IsDraggingItem())
            {
                _idleTime = 0f;
                return;
            }

            _idleTime += Time.deltaTime;
            if (_idleTime < _idleSeconds) return;

            // The reset comes before the checks. If the hangar is hidden or no pair exists, the
            // next try comes another _idleSeconds later, and while the player stays idle the hint
            // repeats at that interval.
            _idleTime = 0f;
            if (!ManualFlightController.Instance.IsMergeAreaVisible) return;

            if (FindMergeablePair(out AircraftBehaviour from, out AircraftBehaviour to))
            {
                TutorialController.Instance.ShowFingerDragAnim(from.CachedTransform, to.CachedTransform.position, _fingerSpeed, false);
            }
        }

        private static bool FindMergeablePair(out AircraftBehaviour from, out AircraftBehaviour to)
        {
            to = null;
            // Aircraft at the top level cannot merge further, so they are left out of the search.
            int topLevel = AircraftConfigManager.Instance.GetTopLevelAircraft().Level;
            var byLevel = new Dictionary<int, AircraftBehaviour>();
            foreach (AircraftBehaviour aircraft in AircraftController.Instance.Aircrafts)
            {
                // Aircraft outside a slot, still in a box, or already at the top level are
                // skipped.
                if (aircraft.CurrentAction != AircraftAction.IsInSlot || aircraft.BoxIsActive() || aircraft.Level >= topLevel) continue;

                // The first aircraft seen at a level is stored, and the second one at that level
                // completes the pair; for example, levels 3, 5, 3 pair the first and third
                // aircraft.
                if (byLevel.TryGetValue(aircraft.Level, out from))
                {
                    to = aircraft;
                    return true;
                }

                byLevel.Add(aircraft.Level, aircraft);
            }

            from = null;
            return false;
        }
    }
}
