/*
 * Serializable manual flight multipliers: damage defaults to 1.5 and fire rate to 2.
 */
using System;

namespace GalaxyMerge.Configs
{

    [Serializable]
    public class ManualFlightConfig : Config
    {
        public float DamageMultiplier = 1.5f;
        public float FireRateMultiplier = 2f;
    }
}
