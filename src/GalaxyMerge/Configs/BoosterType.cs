/*
 * Booster kinds; the same five names as UpgradeType, in the same order.
 */
namespace GalaxyMerge.Configs
{
    public enum BoosterType
    {
        AircraftGoldDiscount,
        Damage,
        FireRate,
        CritChance,
        CritAmount
    }
}
