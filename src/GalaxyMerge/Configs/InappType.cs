/*
 * The kinds of in-app purchase that the game tells apart.
 */
namespace GalaxyMerge.Configs
{
    public enum InappType
    {
        Consumable,
        NoAds,
        SpecialOffer0
    }
}
