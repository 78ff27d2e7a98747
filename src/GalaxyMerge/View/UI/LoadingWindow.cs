/*
 * Loading screen. Init shows the version as the app version plus the config version, resets the
 * bar and hooks it to LoadingManager, whose progress moves the bar and whose finish hides the
 * window. Development builds get an extra label. FakeLoad animates the bar for two seconds before
 * calling StartLoad.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace GalaxyMerge.View.UI
{
    public class LoadingWindow : Window
    {
        #region SerializeFields
        [SerializeField]
        private ProgressBar _bar = default;

        [SerializeField]
        private TMP_Text _versionText = default;

        [SerializeField]
        private TMP_Text _devBuild = default;
        #endregion

        #region Protected
        protected override Type GetWindowType()
        {
            return typeof(LoadingWindow);
        }
        protected override void Init()
        {
            base.Init();
            _versionText.text = Application.version + "." + SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.Version;
            _bar.SetProgress(0f);
            LoadingManager.OnProgressChanged += _bar.SetProgress;
            LoadingManager.OnFinished += Hide;

            if (GlobalController.Instance.UseDev)
            {
                _devBuild.gameObject.SetActive(true);
                // Reuses the combined version text built above.
                _devBuild.text = "DEVELOPMENT BUILD\nVERSION " + _versionText.text;
            }
        }

        #endregion

        #region Logic
        /// <summary>
        /// Progress is t / 3 while t runs up to 2 seconds, so the bar ends near 0.67 when StartLoad
        /// is called.
        /// </summary>
        public IEnumerator FakeLoad()
        {
            float t = 0;
            while(t < 2f)
            {
                t += Time.deltaTime;
                _bar.SetProgress(t / 3f);
                yield return null;
            }
            GlobalController.Instance.StartLoad();
        }
        #endregion
    }
}
