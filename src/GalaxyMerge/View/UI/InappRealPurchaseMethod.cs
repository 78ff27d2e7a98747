/*
 * Real-money purchase option for an in-app product. It is always shown and always buyable, shows
 * the store's price text, and hands the purchase to SwiftPurchaser.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using Swift.Purchaser;
using TMPro;

namespace GalaxyMerge.View.UI
{
    public class InappRealPurchaseMethod : PurchaseMethod<InappConfig>
    {
        public override bool CanBuy(InappConfig config)
        {
            return true;
        }

        public override void Charge(InappConfig config, System.Action<bool> callback)
        {
            // Starts the store flow through SwiftPurchaser for the config's product.
            SwiftPurchaser.Instance.BuyProduct(config.Product);
        }

        public override bool IsActive(InappConfig config)
        {
            return true;
        }

        public override void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public override void SetUp(InappConfig config)
        {
            base.SetUp(config);
            PriceText.text = SwiftPurchaser.Instance.GetPriceString(config.Product);
        }
    } 
}
