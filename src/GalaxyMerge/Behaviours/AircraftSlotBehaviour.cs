/*
 * Builds an AircraftSlot in Awake from this object's position, with Rank shifted up by 20 and
 * EnemyIndex -1.
 */
using SwiftMerger;
using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    public class AircraftSlotBehaviour : MonoBehaviour
    {
        public int Rank;
        public AircraftSlot Slot;

        private void Awake()
        {
            Slot = new AircraftSlot()
            {
                Point = transform.position,
                Rank = Rank + 20,
                EnemyIndex = -1
            };
        }
    }
}
