/*
 * Displays the damage booster as a bar and an m:ss timer that follow
 * DamageBoosterManager.CurrentTime through its change event. Time can be added for gems or for a
 * rewarded ad. Both paths end in AddTime, which runs AddTimeCoroutine on the manager to raise
 * CurrentTime gradually, save the manager's profile and raise OnTimeAdded. The _timeAdded flag
 * links a purchase to the next OnHide, which then shows the current multiplier as a side-bar
 * message.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using GalaxyMerge.UI;

using SwiftGoogleSheetParser;
using SwiftMerger;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class DamageBoosterWindow : Window
    {
        public event Action OnTimeAdded;

        #region SerializeFields
        public GameObject GemButton;

        [SerializeField]
        private TextMeshProUGUI _firstMultiplierText = default;

        [SerializeField]
        private TextMeshProUGUI _secondMultiplierText = default;

        [SerializeField]
        private Image _damageBar = default;

        [SerializeField]
        private TMP_Text _timer = default;
        [SerializeField]
        private TMP_Text _gemPrice = default;
        #endregion

        #region Private

        /// <summary>
        /// Seconds that fill the bar completely, so fill = CurrentTime / this value. The 120 is
        /// replaced in Init by DamageBoosterMultiplyTime.
        /// </summary>
        private float _fullBarTime = 120f;
        #endregion

        #region Private
        /// <summary>
        /// Set by AddTime and cleared by OnHide, so the multiplier message appears once per showing
        /// in which time was bought.
        /// </summary>
        private bool _timeAdded;
        #endregion
        #region Protected
        protected override System.Type GetWindowType()
        {
            return typeof(DamageBoosterWindow);
        }

        protected override void Init()
        {
            base.Init();

            _damageBar.fillAmount = 0;
            DamageBoosterManager.Instance.OnDamageBoosterTimeChange += FillBar;

            _fullBarTime = SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.DamageBoosterMultiplyTime;
            _timer.text = "0:00";

            _gemPrice.text = SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.DamageBoosterGemPrice.ToString();

        }

        protected override void OnShow()
        {
            base.OnShow();

            // The multiplier labels read 3 and 4 once any offer is purchased, and 2 and 3
            // otherwise.
            _firstMultiplierText.text = Profile.GlobalData.IsAnyOfferPurchased() ? "3" : "2";
            _secondMultiplierText.text = Profile.GlobalData.IsAnyOfferPurchased() ? "4" : "3";
        }


        /// <summary>
        /// Runs on each booster time change. Example: a CurrentTime of 65.3 rounds up to 66 seconds
        /// and gives 1:06, with the else branch adding the zero for single-digit seconds. Zero or
        /// negative time is forced back to 0:00.
        /// </summary>
        private void FillBar()
        {

            float time = DamageBoosterManager.Instance.CurrentTime;
            _damageBar.fillAmount = time / _fullBarTime;
            int totalSeconds = Mathf.CeilToInt(time);
            int minutes = totalSeconds / 60;

            int seconds = totalSeconds % 60;

            if (seconds >= 10)
            {
                _timer.text = $"{minutes}:{seconds}";
            }
            else
            {
                _timer.text = $"{minutes}:0{seconds}";
            }
            if (time <= 0)
            {
                _timer.text = "0:00";
            }
        }
        #endregion

        #region Logic

        bool CanBuyForGems()
        {
            return ShopManager.Instance.Gems >= SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.DamageBoosterGemPrice;
        }

        /// <summary>
        /// When the balance is short nothing happens; otherwise the gems are deducted and saved
        /// before the time is added.
        /// </summary>
        public void OnBuyForGemsClick()
        {
            if (CanBuyForGems())
            {
                ShopManager.Instance.Gems -= SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.DamageBoosterGemPrice;
                ShopManager.Instance.SaveProfile();
                AddTime(SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.DamageBoosterGemTime);
            }
        }

        public void OnBuyForAdClick()
        {
            Swift.Ads.Ad.Show(Swift.Ads.AdType.Rewarded, AdPlaces.DamageBooster, AdsUpgrade);
        }

        /// <summary>
        /// Ad callback: time is added only when the rewarded ad was watched to the end.
        /// </summary>
        public void AdsUpgrade(bool finished)
        {
            if (finished)
            {
                AddTime(SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.DamageBoosterAdTime);
            }
        }

        private void AddTime(float timeToAdd)
        {
            _timeAdded = true;
            // Runs on the manager, so closing the window mid-animation still adds and saves it all.
            DamageBoosterManager.Instance.StartCoroutine(AddTimeCoroutine(timeToAdd));
        }

        protected override void OnHide()
        {
            base.OnHide();
            if (_timeAdded)
            {
                int multiplier = DamageBoosterManager.Instance.CurrentMultiplier;
                SideBarMessage.Instance.ShowMessage($"X{multiplier}", 3f, 140);
                _timeAdded = false;
            }
        }

        /// <summary>
        /// Each frame adds timeToAdd × deltaTime, so any amount is spread over roughly one second;
        /// for example, 30 s at 60 fps adds 0.5 s per frame for about 60 frames. The local value is
        /// used to draw the bar.
        /// </summary>
        private IEnumerator AddTimeCoroutine(float timeToAdd)
        {
            float value = DamageBoosterManager.Instance.CurrentTime;

            var timeLeftToAdd = timeToAdd;

            while (timeLeftToAdd > 0f)
            {
                
                value += timeToAdd * Time.deltaTime;
                DamageBoosterManager.Instance.CurrentTime += timeToAdd * Time.deltaTime;
                timeLeftToAdd -= timeToAdd * Time.deltaTime;


                _damageBar.fillAmount = value / _fullBarTime;


                yield return null;
            }
            // The profile is saved only after the whole amount is in, and OnTimeAdded follows half
            // a second later.
            DamageBoosterManager.Instance.SaveProfile();

            yield return new WaitForSeconds(0.5f);
            OnTimeAdded?.Invoke();
            yield return null;
        }
        #endregion
    }
}
