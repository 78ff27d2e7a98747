using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Profile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    /// <summary>
    /// Upgrade card: level out of MaxLevel, the bonus it gives now and after the next purchase.
    /// </summary>
    public class UpgradeShopItem : ShopItem<UpgradeConfig>
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TMP_Text _nameText;
        [SerializeField] private TMP_Text _levelText;
        [SerializeField] private TMP_Text _currentMultiplierText;
        [SerializeField] private TMP_Text _nextMultiplierText;

        public override void SetUp(UpgradeConfig config)
        {
            base.SetUp(config);

            // Saved levels run from -1 (never bought) to MaxLevel, so the shown level is one higher
            // and its top is MaxLevel + 1.
            int level = UpgradeData.GetUpgradeData(config).Level + 1;
            _icon.sprite = config.Icon;
            _nameText.text = config.Name;
            _levelText.text = "Lv " + level + "/" + (config.MaxLevel + 1);
            _currentMultiplierText.text = FormatMultiplier(UpgradeData.GetCurrentMultiplier(config));
            _nextMultiplierText.text = level <= config.MaxLevel ? FormatMultiplier(UpgradeData.GetNextLevelMultiplier(config)) : "MAX";
        }

        protected override void OnItemPurchaseSuccess(PurchaseMethod<UpgradeConfig> purchaseMethod)
        {
            UpgradeData.Upgrade(Item);
            int level = UpgradeData.GetUpgradeData(Item).Level + 1;
            Debug.Log($"Upgrade bought: {Item.Name} level {level}, multiplier {UpgradeData.GetCurrentMultiplier(Item)}");
            AnalyticsManager.Instance.SendEventBuyUpgrade(Item.Name, level);
            BoosterController.RefreshAircraftStats();
            Window.Get<UpgradesWindow>().UpdateUpgradeItems();
        }

        private static string FormatMultiplier(float multiplier)
        {
            return "+" + (multiplier * 100f).ToString("0.#") + "%";
        }
    }
}
