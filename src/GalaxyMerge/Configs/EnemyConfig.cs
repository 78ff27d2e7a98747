/*
 * Serializable enemy row: HP coefficient, projectile speed and fire rate.
 */
using System;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class EnemyConfig : Config {
        public float HpCoefficient;
        public float ProjectileSpeed;
        public float FireRate;
    }
}
