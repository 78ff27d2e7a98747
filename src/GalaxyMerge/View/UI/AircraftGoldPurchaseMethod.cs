/*
 * Gold option for buying an aircraft. CanBuy needs gold at or above the level's current price and
 * a free aircraft slot. Charge rechecks this, subtracts the price from ShopManager's gold, stores
 * the raised price and reports success. SetUp shows the current price.
 */
using System;
using System.Numerics;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using UnityEngine;

namespace GalaxyMerge.View.UI
{
    /// <summary>
    /// Gold price option for aircraft: every unlocked level that the sibling gem method does not
    /// sell. Each purchase raises that level's price.
    /// </summary>
    public class AircraftGoldPurchaseMethod : PurchaseMethod<AircraftConfig>
    {
        [SerializeField] private GemPurchaseMethod _gemMethod;

        public override bool CanBuy(AircraftConfig config)
        {
            return ShopManager.Instance.Gold >= AircraftData.GetCurrentGoldPrice(config) && AircraftController.Instance.HasFreeSlots();
        }

        public override void Charge(AircraftConfig config, Action<bool> callback)
        {
            // Checked again here, so a call made after gold or slots have run out takes nothing
            // and reports false.
            if (!CanBuy(config))
            {
                callback(false);
                return;
            }

            // The price is read before UpgradeAircraftPrice, so the player pays the old price
            // rather than the raised one.
            BigInteger price = AircraftData.GetCurrentGoldPrice(config);
            ShopManager.Instance.Gold -= price;
            AircraftData.UpgradeAircraftPrice(config);
            callback(true);
        }

        public override bool IsActive(AircraftConfig config)
        {
            return config.Level <= ShopData.Data.HighestAircraftLevel && !_gemMethod.IsActive(config);
        }

        public override void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public override void SetUp(AircraftConfig config)
        {
            base.SetUp(config);
            PriceText.text = AircraftData.GetCurrentGoldPrice(config).ToPrettyString();
        }
    }
}
