/*
 * Serializable config row with no fields beyond the inherited Id.
 */
using System;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class EnemyProjectileConfig : Config { }
}
