/*
 * Runs the settings popup: music and sound toggles shown as 0/1 sliders, a reset counter, contact
 * and credits actions, and a hidden developer unlock. Each toggle flips the saved setting, saves
 * the profile, refreshes the sliders and asks the matching manager to check again. The reset
 * slider moves one step per press; at ten it sets a wipe flag in PlayerPrefs and quits outside the
 * editor. AddCheatNum keeps a running total and shows the cheats button when the total hits the
 * target; the total is cleared when the window hides.
 */
namespace GalaxyMerge.View.UI
{
    using System;
    using System.Collections;

    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    using GalaxyMerge.Profile;
    using GalaxyMerge.Controllers;
    using GalaxyMerge.Managers;
    using GalaxyMerge.Utils;

    using SettingsProfile = GalaxyMerge.Profile.ProfileNode<GalaxyMerge.Profile.SettingsData.BasicDataContainer, GalaxyMerge.Profile.SettingsData>;

    public class SettingsWindow : Window
    {
        [SerializeField]
        private Slider _soundSlider;

        [SerializeField]
        private Slider _musicSlider;

        [SerializeField]
        private Slider _resetSlider;

        [SerializeField]
        private GameObject cheatsButton;

        private int currentSum;
        /// <summary>
        /// The running total must land on this value exactly; once it overshoots, nothing unlocks
        /// until hiding the window resets the total to zero.
        /// </summary>
        private int requiredSum = 259;

        //-----------------------------------------------------------------------------
        // Window
        //-----------------------------------------------------------------------------

        protected override Type GetWindowType()
        {
            return typeof(SettingsWindow);
        }

        protected override void OnShow()
        {
            base.OnShow();

            SetSliders();
            // The cheats button is only switched on here, never off, so once dev mode or the
            // editor has enabled it, it stays visible.
            if (SingletonBehaviour<GlobalController>.Instance.UseDev || Application.isEditor) cheatsButton.SetActive(true);
        }

        protected override void OnHide()
        {
            // Resetting the sliders on hide also clears a partly filled reset counter for the next
            // opening.
            SetSliders();

            base.OnHide();
            currentSum = 0;
        }

        private void SetSliders()
        {
            // The sliders act as on/off indicators: 1 when the setting is enabled, 0 when it is
            // disabled.
            _musicSlider.value = SettingsProfile.Data.EnableMusic ? 1 : 0;
            _soundSlider.value = SettingsProfile.Data.EnableSound ? 1 : 0;
            _resetSlider.value = 0;
        }

        //-----------------------------------------------------------------------------
        // Actions
        //-----------------------------------------------------------------------------

        public void OnRestartClick()
        {
            // A Unity Slider clamps its value to maxValue, so the tenth press only reaches 10 if
            // the slider's range allows it.
            _resetSlider.value += 1;

            if (_resetSlider.value < 10) return;

            // The wipe is only flagged here; no data is cleared in this method.
            PlayerPrefs.SetInt("wipe", 1);
            Hide();

            if (!Application.isEditor)
                Application.Quit();
        }

        public void OnContactClick()
        {
            Hide();
            SendEmail();
        }

        public void OnDevelopersClick()
        {
            Hide();
            Window.Show<CreditsWindow>();
        }

        public void ToggleSound()
        {
            SettingsProfile.Data.EnableSound = !SettingsProfile.Data.EnableSound;
            SettingsProfile.Save();

            SetSliders();
            SingletonBehaviour<SoundManager>.Instance.CheckSound();
        }

        private void SendEmail()
        {
            string email = "support@mergestudio.example";
            string subject = "Galaxy Merge Feedback";
            string body = string.Empty;
            // Subject and body are percent-encoded with EscapeDataString so spaces survive in the
            // mailto URI.
            Application.OpenURL("mailto:" + email + "?subject=" + System.Uri.EscapeDataString(subject) + "&body=" + System.Uri.EscapeDataString(body));
        }

        public void ToggleMusic()
        {
            SettingsProfile.Data.EnableMusic = !SettingsProfile.Data.EnableMusic;
            SettingsProfile.Save();

            SetSliders();
            SingletonBehaviour<MusicManager>.Instance.CheckMusic();
        }

        private IEnumerator RestartingScene()
        {
            // Reloads build index 0, waits half a second after the load finishes, then starts
            // loading with GlobalController.Init.
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(0);

            yield return asyncLoad;
            yield return new WaitForSeconds(.5f);
            LoadingManager.StartLoading(SingletonBehaviour<GlobalController>.Instance.Init);
        }

        //-----------------------------------------------------------------------------
        // Secret Unlock for Devs
        //-----------------------------------------------------------------------------

        public void AddCheatNum(int num)
        {
            // Every press adds its value, and only a total equal to requiredSum reveals the button
            // and turns on dev mode.
            currentSum += num;
            if (currentSum == requiredSum)
            {
                cheatsButton.SetActive(true);
                SingletonBehaviour<GlobalController>.Instance.UseDev = true;
            }
        }
    }
}
