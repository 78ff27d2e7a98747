using System;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    /// <summary>
    /// Aircraft card: levels above the highest reached show the locked sprite and sell nothing.
    /// </summary>
    public class AircraftShopItem : ShopItem<AircraftConfig>
    {
        private const string MARKET_BOX_ID = "MarketBox";

        [SerializeField] private Image _icon;
        [SerializeField] private TMP_Text _nameText;
        [SerializeField] private TMP_Text _levelText;

        public override void SetUp(AircraftConfig config)
        {
            base.SetUp(config);

            bool unlocked = config.Level <= ShopData.Data.HighestAircraftLevel;
            AircraftBehaviour prefab = AircraftController.Instance.GetPrefab(config);
            _icon.sprite = unlocked ? prefab.SmallSprite : prefab.LockedSprite;
            _nameText.text = unlocked ? config.AircraftName : "???";
            _levelText.text = "Level " + config.Level;
        }

        // A due free upgrade (FreeUpgradeFrequency minutes since the last one) offers the aircraft
        // FreeUpgradeLevelsAmount levels higher, at most the highest reached; the window delivers
        // whichever the player ends with.
        protected override void OnItemPurchaseSuccess(PurchaseMethod<AircraftConfig> purchaseMethod)
        {
            Debug.Log($"Aircraft bought: level {Item.Level} with {purchaseMethod.GetType().Name}");

            GlobalConfig global = GlobalConfigManager.Main;
            int upgradedLevel = Math.Min(Item.Level + global.FreeUpgradeLevelsAmount, ShopData.Data.HighestAircraftLevel);
            if (upgradedLevel > Item.Level && ShopData.GetSecondsSince(ShopData.Data.LastFreeUpgradeTime) >= global.FreeUpgradeFrequency * 60f)
            {
                ShopData.Data.LastFreeUpgradeTime = DateTime.Now.ToString();
                Window.Get<FreeUpgradeWindow>().Show(Item, AircraftConfigManager.Instance.GetByLevel(upgradedLevel));
                return;
            }

            AircraftController.Instance.AddAircraftToEmptySlot(Item, true, BoxConfigManager.Instance.GetById(MARKET_BOX_ID), 1);
        }
    }
}
