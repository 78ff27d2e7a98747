using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    // Where the enemies stand when this many are on screen: pattern i is used for i + 1 enemies.
    public class EnemySlotPattern : MonoBehaviour
    {
        public EnemySlot[] Slots;
    }
}
