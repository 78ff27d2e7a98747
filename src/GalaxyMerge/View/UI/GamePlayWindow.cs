/*
 * Main in-game HUD that routes button clicks to other windows and to the merge area. Other code
 * can switch its buttons on and off through EnableAllButtons and SetButtonsStatus. Init ties the
 * HUD to the parallax: when planets appear, active windows are hidden, and when they disappear,
 * the HUD is shown again. Every navigation click first passes through CanClick.
 */
using GalaxyMerge.Controllers;
using GalaxyMerge.Profile;
using GalaxyMerge.UI;
using GalaxyMerge.Utils;
using GalaxyMerge.Visuals;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class GamePlayWindow : Window
    {
        #region SerializeFields
        public CanvasGroup ShowMergerButtonGroup;
        public CanvasGroup GemsGroup;
        public CanvasGroup OverlayImageGroup;
        public Button ShopButton;
        public Button InappsButton;
        public Button TimewarpButton;
        public Button DamageBoosterButton;
        public Button HidehangarButton;
        public Button DailyLoginButton;
        public Image DamageBoosterIcon;
        #endregion

        #region Protected
        protected override void Init()
        {
            base.Init();
            Parallax.Instance.OnPlanetsAppear += HideActiveWindows;
            Parallax.Instance.OnPlanetsDisappear += Show;
        }
        /// <summary>
        /// False hides or disables every listed button; the IAP and time-warp buttons are made
        /// non-interactable rather than hidden.
        /// </summary>
        public void EnableAllButtons(bool enable)
        {
            DamageBoosterButton.gameObject.SetActive(enable);
            ShopButton.gameObject.SetActive(enable);
            InappsButton.interactable = enable;
            TimewarpButton.interactable = enable;
            HidehangarButton.gameObject.SetActive(enable);
            DailyLoginButton.gameObject.SetActive(enable);
        }
        /// <summary>
        /// Every flag defaults to false, so a call with no arguments hides all these buttons. The
        /// IAP and time-warp buttons follow the shop flag and are only made non-interactable.
        /// </summary>
        public void SetButtonsStatus(bool shop = false, bool damageBooster = false, bool hideHangar = false, bool dailyLogin = false)
        {
            ShopButton.gameObject.SetActive(shop);
            InappsButton.interactable = shop;
            TimewarpButton.interactable = shop;
            DamageBoosterButton.gameObject.SetActive(damageBooster);
            HidehangarButton.gameObject.SetActive(hideHangar);
            DailyLoginButton.gameObject.SetActive(dailyLogin);
        }

        protected override Type GetWindowType()
        {
            return typeof(GamePlayWindow);
        }

        #endregion

        #region Logic
        /// <summary>
        /// Gate shared by the navigation handlers. It returns true for every call, so no click is
        /// blocked.
        /// </summary>
        bool CanClick()
        {
            return true;
        }

        public void OnSettingsClick()
        {
            if (!CanClick())
            {
                return;
            }
            Show<SettingsWindow>();
        }

        public void OnUpgradesClick()
        {
            if (!CanClick())
            {
                return;
            }
            // The panel is a tab of the upgrades window, which opens on the aircraft tab.
            Show<UpgradesWindow>();
            Get<UpgradesWindow>().ShowUpgradesShop();
        }

        /// <summary>
        /// The two merger handlers bypass CanClick and set the merge area's visibility on
        /// ManualFlightController.
        /// </summary>
        public void OnShowMergerClick()
        {
            ManualFlightController.Instance.SetMergeAreaVisible(true);
        }

        public void OnHideMergerClick()
        {
            ManualFlightController.Instance.SetMergeAreaVisible(false);
        }

        public void OnShopClick()
        {
            if (!CanClick())
            {
                return;
            }
            // Opens the upgrades window without choosing a tab, unlike OnUpgradesClick.
            Show<UpgradesWindow>();
        }

        public void OnIAPClick()
        {
            if (!CanClick())
            {
                return;
            }
            Show<InappShopWindowPanel>();
        }
        #endregion
    }
}
