/*
 * Upgrade kinds; the same five names as BoosterType, in the same order.
 */
namespace GalaxyMerge.Configs
{
    public enum UpgradeType
    {
        AircraftGoldDiscount,
        Damage,
        FireRate,
        CritChance,
        CritAmount
    }
}
