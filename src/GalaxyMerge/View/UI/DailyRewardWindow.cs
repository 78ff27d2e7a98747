/*
 * Shows a daily reward popup. ShowReward spawns the given reward prefab under the holder, or the
 * gem prefab when none is given, then fills the title and description and opens the window. OnHide
 * destroys that spawned object.
 */
using GalaxyMerge.Utils;
using GalaxyMerge.UI;
using GalaxyMerge.Configs;
using SwiftGoogleSheetParser;
using GalaxyMerge.Managers;
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using Random = System.Random;

namespace GalaxyMerge.View.UI
{
    public class DailyRewardWindow : Window
    {
        #region SerializeFields

        [SerializeField]
        private TMP_Text _title = default;

        [SerializeField]
        private TMP_Text _desc = default;

        [SerializeField]
        private Transform _holder = default;

        /// <summary>
        /// Instance created by the latest ShowReward call. It is kept so OnHide can destroy it;
        /// otherwise each showing would leave another copy under the holder.
        /// </summary>
        private GameObject _rewardGO = null;

        [SerializeField]
        private GameObject _gemPrefab = default;

        #endregion

        #region Protected
        protected override System.Type GetWindowType()
        {
            return typeof(DailyRewardWindow);
        }
        #endregion

        #region Public

        public void ShowReward(string titleText, string descText, GameObject rewardPrefab)
        {
            if (rewardPrefab != null)
            {
                _rewardGO = Instantiate(rewardPrefab, _holder);
            } else
            {
                _rewardGO = Instantiate(_gemPrefab, _holder);
            }
            _title.text = titleText;
            _desc.text = descText;
            Show();
        }

        protected override void OnHide()
        {
            if (_rewardGO != null)
            {
                Destroy(_rewardGO);
            }
            base.OnHide();
        }
        #endregion
    }
}
