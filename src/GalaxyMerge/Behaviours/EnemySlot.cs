/*
 * A formation point that enemies fly to and follow; Enemy holds an enemy.
 */
using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    public class EnemySlot : MonoBehaviour
    {
        public EnemyBehaviour Enemy;
    }
}
