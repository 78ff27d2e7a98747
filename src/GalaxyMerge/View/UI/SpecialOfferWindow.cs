/*
 * A non-consumable in-app offer that grants gems and gold scaled from the player's current gold,
 * and turns ads off. Show computes the pending gold prize and fills the price texts from the
 * purchaser. The buy button starts the purchase, and the completion callback grants the prize
 * computed at the last Show, saves the affected profiles and closes the window.
 */
namespace GalaxyMerge.View.UI
{
    using System;
    using System.Numerics;
    using System.Text.RegularExpressions;

    using TMPro;
    using UnityEngine;
    using UnityEngine.Purchasing;

    using Swift.Purchaser;

    using GalaxyMerge.Configs;
    using GalaxyMerge.Controllers;
    using GalaxyMerge.Managers;
    using GalaxyMerge.Profile;

    using TotalGoldProfile = GalaxyMerge.Profile.ProfileNode<GalaxyMerge.Profile.TotalGoldData.TotalGoldDataContainer, GalaxyMerge.Profile.TotalGoldData>;
    using GlobalProfile = GalaxyMerge.Profile.ProfileNode<GalaxyMerge.Profile.GlobalData.GlobalDataContainer, GalaxyMerge.Profile.GlobalData>;
    using AdsProfile = GalaxyMerge.Profile.ProfileNode<GalaxyMerge.Profile.AdsData.AdsDataContainer, GalaxyMerge.Profile.AdsData>;

    public class SpecialOfferWindow : Window, IProduct
    {
        [SerializeField]
        private TextMeshProUGUI _goldText;

        [SerializeField]
        private TextMeshProUGUI _priceText;

        [SerializeField]
        private TextMeshProUGUI _priceBeforeDiscount;

        public string ProductId => "special_offer_1";

        public ProductType ProductType => ProductType.NonConsumable;

        public string DefaultPrice => "$4.99";

        /// <summary>
        /// Gold to award on purchase, fixed when the window is shown so that the amount displayed
        /// and the amount granted match.
        /// </summary>
        private BigInteger _pendingGoldPrize; 

        const int _minGoldPrize = 2000000;
        const int _goldMultiplier = 10;
        const float _discount = 0.75f;
        const int _gemsPrize = 200;

        protected override Type GetWindowType()
        {
            return typeof(SpecialOfferWindow);
        }

        public override void Show()
        {
            base.Show();
            BigInteger goldAmount = TotalGoldProfile.Data.TotalGold.GetValue();
            // Ten times the current gold, with a floor of 2,000,000: 50,000 gold gives 500,000,
            // which is raised to 2,000,000, and 1,000,000 gives 10,000,000.
            _pendingGoldPrize = goldAmount * _goldMultiplier;
            if (_pendingGoldPrize < _minGoldPrize)
            {
                _pendingGoldPrize = _minGoldPrize;
            }
            
           _goldText.text = _pendingGoldPrize.ToPrettyString();
            _priceText.text = SwiftPurchaser.Instance.GetPriceString(this); 
           
            var price = SwiftPurchaser.Instance.GetPrice(this);
            // Removes digits, dots and commas from the localized price text, keeping the currency
            // symbol and any other characters such as spaces.
            string currencySymbol = Regex.Replace(_priceText.text, "[0-9.,]", "");
            // The current price is treated as 75% off, so the old price is price / 0.25; for
            // example 4.99 becomes 19.96.
            var priceBeforeDiscount = price / (1 - _discount);
            _priceBeforeDiscount.text = currencySymbol + priceBeforeDiscount.ToString("0.00");
        }

        public void OnPurchaseCompleted(Product product, bool silent)
        {
            InappConfigManager.Instance.GetById(ProductId);
            // The offer id is recorded and saved before any rewards are handed out.
            GlobalProfile.Data.PurchasedOffers.Add(ProductId);
            GlobalProfile.Save();
            ShopManager.Instance.Gems += _gemsPrize;
            ShopManager.Instance.Gold += _pendingGoldPrize;
            ShopManager.Instance.SaveProfile();
            AdsProfile.Data.adsDisabled = true;
            AdsProfile.Save();
            GlobalController.Instance.SaveProfile();
            // Deactivates the special offer controller's object once the offer is bought.
            SpecialOfferController.Instance.gameObject.SetActive(false);
            AnalyticsManager.Instance.SendEventInappPurchase(product, "SpecialOffer");
                if (IsShown)
                {
                    Hide();
                }
        }

        public void OnBuyClick()
        {
            SwiftPurchaser.Instance.BuyProduct(this);
        }
    }
}
