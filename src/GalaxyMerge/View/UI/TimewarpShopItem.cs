/*
 * Shop card for a time warp that grants the gold earned over config.Hours, using a value computed
 * once in SetUp.
 */
using System;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class TimewarpShopItem : ShopItem<TimewarpConfig>
    {
        [SerializeField] Image _icon;
        [SerializeField] TMP_Text _titleText;
        [SerializeField] TMP_Text _valueText;
        [SerializeField] TMP_Text _priceText;
        [SerializeField] Button _button;

        System.Numerics.BigInteger _calculatedGold;

        public override void SetUp(TimewarpConfig config)
        {
            base.SetUp(config);

            _titleText.text = config.Hours + " hours time warp";
            _icon.sprite = config.Icon;

            // Earnings are computed for a moment config.Hours from now and cached, so the amount
            // shown is the amount OnItemPurchaseSuccess adds, even if income changes later.
            _calculatedGold = GlobalController.Instance.CalculateEarnings(DateTime.Now + TimeSpan.FromHours(config.Hours));
            _valueText.text = _calculatedGold.ToPrettyString();
            _priceText.text = config.Price.ToString();
            // With zero earnings the button is disabled and the value reads NO INCOME.
            _button.interactable = _calculatedGold > 0;


            if(_calculatedGold == 0)
            {
                _valueText.text = "NO INCOME";
            }
        }

        protected override void OnItemPurchaseSuccess(PurchaseMethod<TimewarpConfig> purchaseMethod)
        {
            ShopManager.Instance.Gold += _calculatedGold;
            Debug.Log("Timewarp was bought");
        }
    }
}
