/*
 * Lets an aircraft be bought with gems. It is offered only for levels tied to the player's highest
 * aircraft level, needs enough gems and a free slot, and deducts the gem price when charged.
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
    public class GemPurchaseMethod : PurchaseMethod<AircraftConfig>
    {
        public override bool CanBuy(AircraftConfig config)
        {
            bool enoughCurrency = ShopManager.Instance.Gems >= config.GemPrice.GetValue();
            bool hasFreeSlots = AircraftController.Instance.HasFreeSlots();
            return enoughCurrency && hasFreeSlots;
        }

        public override void Charge(AircraftConfig config, System.Action<bool> callback)
        {
            // Rechecks both conditions, since the balance or the slots may have changed after the
            // button was shown; on failure it reports false and charges nothing.
            if (!CanBuy(config))
            {
                callback(false);
                return;
            }

            BigInteger price = config.GemPrice.GetValue();
            ShopManager.Instance.Gems -= price;
            callback(true);
        }

        public override bool IsActive(AircraftConfig config)
        {
            int highestLevel = ProfileNode<ShopData.ShopDataContainer, ShopData>.Data.HighestAircraftLevel;

            // Offer table: highest level 1 offers none; 2 offers level 2; 3 to 5 offer levels 2
            // and 3; above 5 offers the two levels three and two below it, so highest 8 offers
            // levels 5 and 6; zero or negative offers none.
            if (highestLevel == 1)
            {
                return false;
            }
            else if (highestLevel == 2)
            {
                return config.Level == 2;
            }
            else if (highestLevel >= 3 && highestLevel <= 5)
            {
                return config.Level == 2 || config.Level == 3;
            }
            else if (highestLevel > 5)
            {
                return config.Level == highestLevel - 3 || config.Level == highestLevel - 2;
            }
            return false;
        }

        public override void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public override void SetUp(AircraftConfig config)
        {
            base.SetUp(config);
            PriceText.text = config.GemPrice.GetValue().ToPrettyString();
        }
    }
}
