/*
 * Supplies the week's rows to the base shop window through GetConfigs, and OnSetUpDone marks the
 * current row as claimable. Once the game reports its initialisation done, the panel opens by
 * itself if the tutorial is complete and a reward is waiting. A claim gives the row's reward,
 * updates the streak, the date and the next day in DailyLoginData, saves both that data and the
 * profile, then shows the reward window.
 */
using System;
using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using UnityEngine;

namespace GalaxyMerge.View.UI
{
    /// <summary>
    /// The week of daily rewards. DailyLoginData.CurrentDay is the day to claim next; it can be
    /// claimed once per calendar day (at once on a profile that never claimed).
    /// </summary>
    public class DailyLoginWindowPanel : ShopWindow<DailyLoginConfig, DailyLoginItem>
    {
        #region Protected
        protected override Type GetWindowType()
        {
            return typeof(DailyLoginWindowPanel);
        }

        protected override void Init()
        {
            base.Init();
            GlobalController.Instance.OnInitDone += OnGameStarted;
        }

        protected override List<DailyLoginConfig> GetConfigs()
        {
            return DailyLoginConfigManager.Instance.Items;
        }

        protected override void OnSetUpDone()
        {
            base.OnSetUpDone();
            if (IsRewardAvailable())
            {
                GetCurrentItem().SetAvailable();
            }
        }
        #endregion

        #region Logic
        public void OnClaimClick()
        {
            // Guards against a second claim on the same day, for example a repeated click after
            // the reward was given.
            if (!IsRewardAvailable()) return;

            DailyLoginItem item = GetCurrentItem();
            DailyLoginConfig config = item.Item;
            item.RecieveItem();
            Debug.Log($"Daily reward claimed: day {config.Day}, {config.RewardType} {config.Amount} {config.RewardId}");

            DailyLoginData.DailyLoginContainer data = DailyLoginData.Data;
            // The streak continues only if the last claim's local date was yesterday. A claim
            // yesterday gives streak + 1; a claim two days ago, or a date that does not parse,
            // resets it to 1.
            bool consecutive = DateTime.TryParse(data.LastLoginDate, out DateTime last) && last.Date == DateTime.Today.AddDays(-1);
            data.CurrentStreak = consecutive ? data.CurrentStreak + 1 : 1;
            data.LastLoginDate = DateTime.Now.ToString();
            // After the last day the week starts again from the first row.
            data.CurrentDay = DailyLoginConfigManager.Instance.GetByDay(config.Day + 1) != null ? config.Day + 1 : GetConfigs()[0].Day;
            DailyLoginData.Save();
            GlobalController.Instance.SaveProfile();

            Window.Get<DailyRewardWindow>().ShowReward("Day " + config.Day, config.Description, config.PrefabWithEffect);
        }

        private void OnGameStarted()
        {
            if (TutorialData.Data.Completed && IsRewardAvailable())
            {
                Show();
            }
        }

        private DailyLoginItem GetCurrentItem()
        {
            // Days count from 1; a new profile's CurrentDay 0 is the first row.
            DailyLoginConfig config = DailyLoginConfigManager.Instance.GetByDay(DailyLoginData.Data.CurrentDay) ?? GetConfigs()[0];
            // Returns the panel item holding that config, or null if no item holds it.
            return _items.Find(item => item.Item == config);
        }

        private static bool IsRewardAvailable()
        {
            DailyLoginData.DailyLoginContainer data = DailyLoginData.Data;
            // A streak of 0 counts as never claimed. Otherwise only the calendar date matters, not
            // 24 hours: a claim at 23:59 opens the next one at 00:00.
            return data.CurrentStreak == 0 || (DateTime.TryParse(data.LastLoginDate, out DateTime last) && last.Date < DateTime.Today);
        }
        #endregion
    }
}
