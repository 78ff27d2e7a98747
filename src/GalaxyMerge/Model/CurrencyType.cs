/*
 * Names the two currencies, gold and gems, matching the two balances ShopManager keeps.
 */
namespace GalaxyMerge.Model
{
    public enum CurrencyType
    {
        Gold,
        Gems
    }
}
