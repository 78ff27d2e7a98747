/*
 * Gold payment for an upgrade. It stays available until the upgrade reaches its max level, is
 * buyable when gold covers the current price from UpgradeData, and deducts that price when
 * charged.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using TMPro;

namespace GalaxyMerge.View.UI
{
    public class UpgradeGoldPurchaseMethod : PurchaseMethod<UpgradeConfig>
    {
        public override bool CanBuy(UpgradeConfig config)
        {
            return ShopManager.Instance.Gold >= UpgradeData.GetCurrentPrice(config);
        }

        public override void Charge(UpgradeConfig config, System.Action<bool> callback)
        {
            // Rechecks the current price against the balance at charge time; a short balance
            // reports false without deducting.
            if (!CanBuy(config))
            {
                callback(false);
                return;
            }

            System.Numerics.BigInteger price = UpgradeData.GetCurrentPrice(config);
            ShopManager.Instance.Gold -= price;
            callback(true);
        }

        public override bool IsActive(UpgradeConfig config)
        {
            // With MaxLevel 5, level 4 keeps this method shown and level 5 hides it.
            return UpgradeData.GetUpgradeData(config).Level < config.MaxLevel;
        }

        public override void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public override void SetUp(UpgradeConfig config)
        {
            base.SetUp(config);
            PriceText.text = UpgradeData.GetCurrentPrice(config).ToPrettyString();
        }
    }
}
