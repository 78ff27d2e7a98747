/*
 * Each time the window is shown, OnShow looks up the config for ShopData's HighestAircraftLevel
 * and takes the big sprite from that config's prefab. OnHide raises OnWindowClosed after the base
 * hide.
 */
using System;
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
    /// Shows the aircraft of the highest level reached, which is the one just unlocked.
    /// </summary>
    public class AircraftUnlockWindow : Window
    {
        public event Action OnWindowClosed;

        #region SerializeFields
        [SerializeField] private Image _aircraftImage;
        [SerializeField] private TMP_Text _nameText;
        [SerializeField] private TMP_Text _levelText;
        #endregion

        #region Protected
        protected override Type GetWindowType()
        {
            return typeof(AircraftUnlockWindow);
        }

        protected override void OnShow()
        {
            base.OnShow();
            // HighestAircraftLevel must already be raised before the window opens; otherwise the
            // previous aircraft is shown.
            AircraftConfig config = AircraftConfigManager.Instance.GetByLevel(ShopData.Data.HighestAircraftLevel);
            _aircraftImage.sprite = AircraftController.Instance.GetPrefab(config).BigSprite;
            _nameText.text = config.AircraftName;
            _levelText.text = "Level " + config.Level;
        }

        protected override void OnHide()
        {
            base.OnHide();
            // Raised on every hide, however the window was closed, so subscribed listeners run
            // each time.
            OnWindowClosed?.Invoke();
        }
        #endregion
    }
}
