/*
 * Presents gold earned while the game was away. Show takes the amount and the cap, counts the
 * number up from zero with EarningsAnim and fills a slider with amount over cap. The player can
 * multiply the amount once, either by the configured gem multiplier or by 2 through a rewarded ad,
 * and both paths go through DoubleAmount. ApplyBonus credits the pending _amount when the window
 * hides or the app quits, then zeroes it. When ads are not ready, LockExit hides the tap-to-close
 * control for a few seconds.
 */
using System;
using BigInteger = System.Numerics.BigInteger;
using System.Collections;
using GalaxyMerge.Controllers;
using GalaxyMerge.Utils;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using SwiftGoogleSheetParser;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class OfflineEarningsWindow : Window
    {
        #region SerializeFields
        [SerializeField]
        private float _bounceAnimTime = 0.5f;
        [SerializeField]
        private Button _adDoubleButton = default;
        [SerializeField]
        private Button _gemsDoubleButton = default;
        [SerializeField]
        private GameObject _tapToCloseGO = default;
        [SerializeField]
        private TextMeshProUGUI _amountText = default;
        [SerializeField]
        private TextMeshProUGUI _gemDoublePriceText = default;
        [SerializeField]
        private TextMeshProUGUI _gemDoubleMultiplierText = default;
        [SerializeField]
        private AnimationCurve _bounceCurve = default;
        [SerializeField]
        private Slider _earningsSlider = default;
        [SerializeField]
        private TMP_Text _maxHoursText = default;
        [SerializeField]
        private TMP_Text _maxEarningsText = default;
        #endregion

        [SerializeField]
        private float _windowLockIfNoAds = 5f;
        #region Private
        private float _disabledButtonAlpha = 0.35f;
        private BigInteger _amount = default;
        private BigInteger _maxAmount = default;
        /// <summary>
        /// True after one multiplication; both purchase handlers return early while it is set.
        /// </summary>
        private bool _doubled = default;
        #endregion

        #region Protected
        protected override Type GetWindowType()
        {
            return typeof(OfflineEarningsWindow);
        }
        #endregion

        #region Public
        public void Show(BigInteger amount, BigInteger maxAmount)
        {
            // Each window may be doubled once, a later one (after a pause) too.
            _doubled = false;
            _gemsDoubleButton.gameObject.SetActive(true);
            _adDoubleButton.gameObject.SetActive(true);
            _gemDoublePriceText.text = SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.OfflineEarningsGemDoublePrice.ToString();
            _gemDoubleMultiplierText.text = "x " + SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.OfflineEarningsGemDoubleMultiplier.ToString();
        
            // A short gem balance only dims the gem button; OnDoubleForGemsClick rechecks the
            // balance.
            _gemsDoubleButton.image.SetAlpha(ProfileNode<ShopData.ShopDataContainer, ShopData>.Data.Gems.GetValue() >= SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.OfflineEarningsGemDoublePrice ? 1f : _disabledButtonAlpha);
            _amount = amount;
            _maxAmount = maxAmount;
            _maxHoursText.text = SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.OfflineEarningsMaxHours + "h";
            // With any offer purchased, the label shows 5h instead of the configured hours.
            if (GlobalData.IsAnyOfferPurchased())
            {
                _maxHoursText.text = "5h";
            }

            _maxEarningsText.text = Extensions.ToPrettyString(maxAmount, false);
            _amountText.text = amount.ToFracturedPrettyString();
            _amountText.transform.localScale = Vector3.one;
            Show();
            StartCoroutine(EarningsAnim(0, amount));
            print(amount);
            SingletonBehaviour<Managers.SoundManager>.Instance.PlaySound("goldLogin");

            _adDoubleButton.image.SetAlpha(GlobalController.Instance.AdsAreReady() ? 1f : _disabledButtonAlpha);

            _adDoubleButton.interactable = GlobalController.Instance.AdsAreReady();
            _tapToCloseGO.SetActive(true);

            if (!GlobalController.Instance.AdsAreReady())
            {
                StartCoroutine(LockExit());
            }
        }

        /// <summary>
        /// Checks once per second. If ads become ready, the ad button and the close control are
        /// enabled at once; otherwise the close control returns after about _windowLockIfNoAds
        /// seconds, 5 by default.
        /// </summary>
        IEnumerator LockExit()
        {
            float t = 0;
            
            _tapToCloseGO.SetActive(false);
            
            while (t < _windowLockIfNoAds)
            {
                yield return new WaitForSeconds(1);
                t++;
                if (GlobalController.Instance.AdsAreReady())
                {
                    _adDoubleButton.image.SetAlpha(1);
                    _adDoubleButton.interactable = true;
                    _tapToCloseGO.SetActive(true);
                    break;
                }
            }
            _tapToCloseGO.SetActive(true);
            yield return null;
        }

        public void OnDoubleForGemsClick()
        {
            if (_doubled)
            {
                return;
            }
            // The cost is deducted before multiplying, and the profile is saved afterwards.
            if (ProfileNode<ShopData.ShopDataContainer, ShopData>.Data.Gems.GetValue() >= SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.OfflineEarningsGemDoublePrice)
            {
                ShopManager.Instance.Gems -= new BigInteger(SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.OfflineEarningsGemDoublePrice);
                DoubleAmount(SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.OfflineEarningsGemDoubleMultiplier);
                ShopManager.Instance.SaveProfile();
            }
        }
        
        public void OnDoubleForAdClick()
        {
            if (_doubled)
            {
                return;
            }
            Swift.Ads.Ad.Show(Swift.Ads.AdType.Rewarded, AdPlaces.Timewarp, OnRewShown);
        }

        /// <summary>
        /// Only a fully watched ad doubles the amount, always by 2 regardless of the gem
        /// multiplier.
        /// </summary>
        public void OnRewShown(bool finished)
        {
            if (!finished)
            {
                return;
            }
            DoubleAmount(2);
        }

        protected override void OnHide()
        {
            base.OnHide();
            // Credits the gold after the base hide; the special offer check is scheduled one
            // second later.
            ApplyBonus();
            SwiftRoutine.Schedule(SingletonBehaviour<SpecialOfferController>.Instance.TryToShow, 1f);
        }

        /// <summary>
        /// Credits a pending amount when the app closes with the window open. After a normal hide
        /// _amount is already 0, so only a save happens.
        /// </summary>
        private void OnApplicationQuit()
        {
            Debug.Log("Application was completely closed and offline bonus was applied");
            ApplyBonus();
        }

        private void ApplyBonus()
        {
            ShopManager.Instance.Gold += _amount;
            GoldEarningController.Instance.AddTotalGold(_amount);
            // Zeroing here keeps a later quit or hide from crediting the same gold again.
            _amount = 0;
            GlobalController.Instance.SaveProfile();
        }

        /// <summary>
        /// Example: 1,000 gold with a multiplier of 3 becomes 3,000. Both buttons are hidden so the
        /// offer cannot be taken twice.
        /// </summary>
        private void DoubleAmount(int multiplier)
        {
            _doubled = true;
            StartCoroutine(DoublingAnim(_amount * multiplier));
            _gemsDoubleButton.gameObject.SetActive(false);
            _adDoubleButton.gameObject.SetActive(false);
        }
        #endregion

        #region Logic
        /// <summary>
        /// Captures the first frame's deltaTime and reuses it, so the loop runs about duration / dt
        /// frames; for example, a dt of 0.02 gives 75 frames, each adding (to − from) / 75. The
        /// slider shows the running value over _maxAmount, and the last line shows the exact
        /// target.
        /// </summary>
        IEnumerator EarningsAnim(BigInteger from, BigInteger to)
        {

            float duration = 1.5f;
            float dt = Time.deltaTime;
            var step = (to - from).DivideByFloat(duration / dt);

            while (duration > 0)
            {
                _amountText.text = from.ToFracturedPrettyString();
                from += step;
                duration -= dt;

                var progress = from.DivideFloat(_maxAmount);

                _earningsSlider.value = progress;
                yield return null;
            }
            _amountText.text = to.ToFracturedPrettyString();
        }

        IEnumerator DoublingAnim(BigInteger newAmount)
        {
            // _amount is set to the new total right after the count-up starts, so hiding the
            // window mid-animation still credits the multiplied amount.
            StartCoroutine(EarningsAnim(_amount, newAmount));
            _amount = newAmount;
            
            var textTransform = _amountText.transform;
            yield return null;
            textTransform.localScale = Vector3.one;
        }
        #endregion
    }
}
