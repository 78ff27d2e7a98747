/*
 * Shop window with two tabs, aircraft and upgrades, each a ShopWindowPanel, plus a header showing
 * gold, gems and free hangar slots. Init must run before the first show, since it initializes both
 * panels. Opening always lands on the aircraft tab and blocks dragging. Switching tabs hides the
 * other panel, rebuilds and shows the chosen one, and tints the inactive tab button. Closing hides
 * both panels and may show an interstitial ad.
 */
namespace GalaxyMerge.View.UI {
    using GalaxyMerge.Controllers;
    using GalaxyMerge.Managers;
    using GalaxyMerge.Configs;
    using GalaxyMerge.Profile;

    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    using GalaxyMerge.Utils;


    public class UpgradesWindow : Window
    {

        [SerializeField]
        private TMP_Text _creditsText;
        [SerializeField]
        private TMP_Text _gemsText;
        [SerializeField]
        private TMP_Text _freeSlotsText;
        [SerializeField]
        private GameObject _hangarIsFullGO;

        public AircraftShopWindowPanel AircraftShopWindowPanel = null;
        public UpgradeShopWindowPanel UpgradeShopWindowPanel = null;
        public Button ShopButton;
        public Button UpgradesButton;

        public event Action OnUpgradesPanelShown;
        public event Action OnUpgradesPanelHidden;

        /// <summary>
        /// Static, so it is shared by every instance; it is set on the first show.
        /// </summary>
        private static bool _shown;

        protected override Type GetWindowType()
        {
            return typeof(UpgradesWindow);
        }

        public void ShowAircraftShop()
        {
            UpgradeShopWindowPanel.Hide();
            // The inactive tab is only tinted with its disabled colour; its interactable state is
            // not changed, so it can still be clicked.
            UpgradesButton.targetGraphic.color = UpgradesButton.colors.disabledColor;
            
            AircraftShopWindowPanel.SetItems();
            AircraftShopWindowPanel.Show();
            ShopButton.targetGraphic.color = ShopButton.colors.normalColor;
        }

        public void ShowUpgradesShop()
        {
            AircraftShopWindowPanel.Hide();
            ShopButton.targetGraphic.color = ShopButton.colors.disabledColor;
           
            UpgradeShopWindowPanel.SetItems();
            UpgradeShopWindowPanel.Show();
            UpgradesButton.targetGraphic.color = UpgradesButton.colors.normalColor;

            // Only switching to the upgrades tab raises an event; showing the aircraft tab raises
            // none.
            OnUpgradesPanelShown?.Invoke();
        }

        protected override void Init()
        {
            base.Init();
            AircraftShopWindowPanel.Init();
            UpgradeShopWindowPanel.Init();
        }

        protected override void OnShow()
        {
            base.OnShow();

            ShowAircraftShop();

            UpdateResourcesText();
            SwiftMerger.MergeController.Instance.CanDrag = false;

            if (!_shown)
            {
                _shown = true;
              
            }
        }

        protected override void OnHide() {
            base.OnHide();
            AircraftShopWindowPanel.Hide();
            UpgradeShopWindowPanel.Hide();

            // The interstitial shows only when the ad manager allows it, one is loaded, and the
            // free upgrade window is not open.
            if (SingletonBehaviour<AdManager>.Instance.ShowInt() && Swift.Ads.Ad.IsAdReady(Swift.Ads.AdType.Interstitial) && !Window.Get<FreeUpgradeWindow>().IsShown) {
                Swift.Ads.Ad.Show(Swift.Ads.AdType.Interstitial, AdPlaces.Interstitial);
            }
        }

        public void UpdateResourcesText()
        {
            _gemsText.text = SingletonBehaviour<ShopManager>.Instance.Gems.ToPrettyString();
            _creditsText.text = SingletonBehaviour<ShopManager>.Instance.Gold.ToPrettyString();
            // The free slot count comes from the merge controller, while the hangar-full banner
            // uses the aircraft controller's check.
            _freeSlotsText.text = SwiftMerger.MergeController.Instance.GetFreeSlotAmount() + "";
            _hangarIsFullGO.SetActive(!SingletonBehaviour<AircraftController>.Instance.HasFreeSlots());
        }

        public void UpdateShopItems()
        {
            AircraftShopWindowPanel.SetItems();
        }

        public void UpdateUpgradeItems()
        {
            UpgradeShopWindowPanel.SetItems();
        }
    }
}
