/*
 * Collects every AircraftSlotBehaviour under this object in Awake and sorts them by ascending
 * Rank, so index 0 is the lowest rank.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    public class AircraftSlotArrangement : MonoBehaviour
    {
        public List<AircraftSlotBehaviour> Slots { get; private set; }

        private void Awake()
        {
            Slots = new List<AircraftSlotBehaviour>(GetComponentsInChildren<AircraftSlotBehaviour>());
            Slots.Sort((s1, s2) => s1.Rank.CompareTo(s2.Rank));
        }
    }
}
