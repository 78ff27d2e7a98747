/*
 * The kinds of reward the game can grant.
 */
namespace GalaxyMerge.Configs
{
    public enum RewardType
    {
        Booster,
        Box,
        Gems,
        Credits
    }
}
