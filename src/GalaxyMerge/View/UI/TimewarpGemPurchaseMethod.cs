/*
 * Gem payment for a time warp. It is always active, buyable when the gem balance covers
 * config.Price, and charging deducts that price.
 */
using System.Numerics;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using TMPro;

namespace GalaxyMerge.View.UI
{
    public class TimewarpGemPurchaseMethod : PurchaseMethod<TimewarpConfig>
    {
        public override bool CanBuy(TimewarpConfig config)
        {
            return ShopManager.Instance.Gems >= config.Price;
        }

        public override void Charge(TimewarpConfig config, System.Action<bool> callback)
        {
            // Rechecks the balance at charge time; if it is short, it reports false and deducts
            // nothing.
            if (!CanBuy(config))
            {
                callback(false);
                return;
            }

            BigInteger price = config.Price;
            ShopManager.Instance.Gems -= price;
            callback(true);
        }

        public override bool IsActive(TimewarpConfig config)
        {
            return true;
        }

        public override void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public override void SetUp(TimewarpConfig config)
        {
            // Only the base setup runs; TimewarpShopItem writes the price text itself.
            base.SetUp(config);

        }
    }
}
