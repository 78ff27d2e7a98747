/*
 * Per-gun firing values. Copy is a member-wise clone, and since BigInteger is a value type, every
 * field of the copy is independent.
 */
using BigInteger = System.Numerics.BigInteger;

namespace GalaxyMerge.Behaviours
{
    public class GunStats
    {
        public BigInteger DPS;
        public BigInteger Damage;
        public float FireRate;
        public float CritChance;
        public float CritAmount;
        public float ProjectileSpeed;
        public float ImpactCoef;

        public GunStats Copy()
        {
            return (GunStats)MemberwiseClone();
        }
    }
}
