using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    /// <summary>
    /// Where the enemies stand when this many are on screen: pattern i is used for i + 1 enemies.
    /// </summary>
    public class EnemySlotPattern : MonoBehaviour
    {
        public EnemySlot[] Slots;
    }
}
