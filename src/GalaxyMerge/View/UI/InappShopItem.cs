/*
 * Shop card for an in-app product. SetUp fills the icon, amount, store price, profit badge and
 * popularity star from the config, and a successful purchase only writes a log line.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using Swift.Purchaser;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class InappShopItem : ShopItem<InappConfig>
    {
        [SerializeField] Image _icon;
        [SerializeField] GameObject _valueGo;
        [SerializeField] TMP_Text _valueText;
        [SerializeField] TMP_Text _priceText;
        [SerializeField] GameObject _profitGo;
        [SerializeField] TMP_Text _profitText;
        [SerializeField] GameObject _starGo;
        [SerializeField] GameObject _particleGo;

        public override void SetUp(InappConfig config)
        {
            base.SetUp(config);

            _icon.sprite = config.Icon;
            // Value, profit and star are each shown only for a positive config value; their texts
            // are still filled when hidden.
            _valueGo.SetActive(config.Value > 0);
            _valueText.text = config.Value.ToString();
            _priceText.text = SwiftPurchaser.Instance.GetPriceString(config.Product);
            _profitGo.SetActive(config.Profit > 0);
            _profitText.text = "+" + config.Profit + "%";
            _starGo.SetActive(config.Popular > 0);

            // Only non-consumables have the particle object switched off here; for consumables it
            // keeps whatever state it already has.
            if(config.InappType != InappType.Consumable)
            {
                _particleGo.SetActive(false);
            }
        }

        protected override void OnItemPurchaseSuccess(PurchaseMethod<InappConfig> purchaseMethod)
        {
            Debug.Log("Inapp was bought");
        }
    }
}
