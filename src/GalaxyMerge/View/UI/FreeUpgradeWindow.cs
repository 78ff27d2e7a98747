/*
 * Offers a one-off aircraft upgrade. Show stores the current and upgraded configs, draws both
 * sprites and prepares the gem and ad buttons, and either purchase path calls DoUpgrade. DoUpgrade
 * only swaps _current to the upgraded config and hides the buttons; the aircraft itself is placed
 * when the window hides, so closing without buying places the original. OnHide also re-enables
 * dragging on the merger.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using SwiftGoogleSheetParser;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class FreeUpgradeWindow : Window
    {
        #region SerializeFields
        [SerializeField]
        private Image _currentAircraftImage = default;
        [SerializeField]
        private SpriteRenderer _upgradedAircraftImage = default;
        [SerializeField]
        private Button _gemButton = default;
        [SerializeField]
        private Button _adButton = default;
        [SerializeField]
        private TMP_Text _priceText = default;
        #endregion

        #region Private
        /// <summary>
        /// Aircraft to place on hide. It is set to null after placing, so a repeated OnHide adds
        /// nothing.
        /// </summary>
        private AircraftConfig _current = default;
        private AircraftConfig _upgraded = default;
        #endregion

        #region Protected
        protected override System.Type GetWindowType()
        {
            return typeof(FreeUpgradeWindow);
        }

        #endregion

        #region Public
        public void Show(AircraftConfig current, AircraftConfig upgraded)
        {
            _current = current;
            _upgraded = upgraded;

            _currentAircraftImage.sprite = AircraftController.Instance.GetPrefab(current).SmallSprite;
            _upgradedAircraftImage.sprite =  AircraftController.Instance.GetPrefab(upgraded).BigSprite;
        
            // A short gem balance only dims the gem button, which stays clickable and is rechecked
            // on click. The ad button is both dimmed and disabled when ads are not ready.
            _gemButton.image.SetAlpha(CanUpgradeForGems() ? 1f : 0.35f);
            _adButton.image.SetAlpha(GlobalController.Instance.AdsAreReady() ? 1f : 0.35f);
            _adButton.interactable = GlobalController.Instance.AdsAreReady();
            _priceText.text = SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.FreeUpgradeGemPrice.ToString();
        
            // Re-shows the parts that DoUpgrade hid during an earlier showing.
            _currentAircraftImage.gameObject.SetActive(true);
            _adButton.gameObject.SetActive(true);
            _gemButton.gameObject.SetActive(true);
            Show();
        }
        #endregion

        #region Logic
        private bool CanUpgradeForGems()
        {
            return ShopManager.Instance.Gems >= SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.FreeUpgradeGemPrice;
        }

        public void OnUpgradeForGemsClick()
        {
            if (CanUpgradeForGems())
            {
                // Gems are deducted and saved before the swap.
                ShopManager.Instance.Gems -= SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.FreeUpgradeGemPrice;
                ShopManager.Instance.SaveProfile();
                DoUpgrade();
            }
        }

        public void OnUpgradeForAdClick()
        {
            Swift.Ads.Ad.Show(Swift.Ads.AdType.Rewarded, AdPlaces.FreePlaneUpgrade, AdsUpgrade);
        }

        protected override void OnHide()
        {
            base.OnHide();
            if (_current != null)
            {
                // Places _current into an empty merger slot using the MarketBox box config.
                AircraftController.Instance.AddAircraftToEmptySlot(_current, true, SheetDictionarySingleton<BoxConfig, BoxConfigManager>.Instance.GetById("MarketBox"), 1);
                _current = null;
            }
            AircraftController.Instance.Merger.CanDrag = true;
        }

        public void AdsUpgrade(bool finished)
        {
            if (finished)
            {
                Debug.Log("Upgrade for ads successful");
                DoUpgrade();
            }
        }

        void DoUpgrade()
        {
            // After this, OnHide places the upgraded aircraft instead of the current one.
            _current = _upgraded;
            _currentAircraftImage.gameObject.SetActive(false);
            _adButton.gameObject.SetActive(false);
            _gemButton.gameObject.SetActive(false);
        }
        #endregion
    }
}
