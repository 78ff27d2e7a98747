/*
 * Schedules local Android notifications on one channel and records each returned id in
 * NotificationData so that it can be cancelled later. SetAllNotifications first cancels everything
 * recorded. It then schedules an offline-earnings reminder, only if some aircraft is fighting, and
 * a daily-reward reminder, and saves the ids. DeleteAllNotifications, which also runs at Start,
 * cancels the recorded ids and empties the list.
 */
using System;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using Unity.Notifications.Android;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    public class NotificationController : SingletonBehaviour<NotificationController>
    {
        private const string CHANNEL_ID = "game_channel";

        [SerializeField] private string _offlineEarningsTitle = "Your hangar is full of gold!";
        [SerializeField] private string _offlineEarningsText = "Your fleet has earned all it can while you were away.";
        [SerializeField] private string _dailyRewardTitle = "Daily reward is ready!";
        [SerializeField] private string _dailyRewardText = "Come back and claim today's reward.";
        /// <summary>
        /// Hour of day for the daily reminder, which always fires on the day after scheduling; 10
        /// gives 10:00 tomorrow, whatever the current time.
        /// </summary>
        [SerializeField] private int _dailyRewardHour = 10;

        protected override void Awake()
        {
            base.Awake();
            // The channel must exist before SendNotification uses CHANNEL_ID, so it is registered
            // in Awake.
            AndroidNotificationCenter.RegisterNotificationChannel(
                new AndroidNotificationChannel(CHANNEL_ID, "Game", "Rewards and earnings", Importance.Default));
        }

        // Notifications left from a session that ended while paused are cancelled at start.
        private void Start()
        {
            DeleteAllNotifications();
        }

        public void SetAllNotifications()
        {
            // Cancelling first keeps repeated calls from stacking duplicate reminders.
            DeleteAllNotifications();

            // Offline earnings stop growing after the cap (5 h once an offer is bought, as GlobalController
            // counts them), so the reminder fires when it is reached.
            if (AircraftData.Data.AircraftStates.Exists(state => state.IsFighting))
            {
                // Example: scheduled at 20:00 with OfflineEarningsMaxHours 3, the reminder fires
                // at 23:00; with a purchased offer, it fires at 01:00 the next day.
                Schedule(NotificationType.OfflineEarnings, _offlineEarningsTitle, _offlineEarningsText,
                    DateTime.Now.AddHours(GlobalData.IsAnyOfferPurchased() ? 5 : GlobalConfigManager.Main.OfflineEarningsMaxHours));
            }

            // A new daily reward becomes available with each calendar day.
            Schedule(NotificationType.DailyReward, _dailyRewardTitle, _dailyRewardText,
                DateTime.Today.AddDays(1).AddHours(_dailyRewardHour));

            // The saved ids let a later session cancel these reminders.
            NotificationData.Save();
        }

        public void DeleteAllNotifications()
        {
            foreach (NotificationData.SetNotification notification in NotificationData.Data.Notifications)
            {
                // Only ids recorded in NotificationData are cancelled here.
                AndroidNotificationCenter.CancelScheduledNotification(notification.notificationId);
            }

            NotificationData.Data.Notifications.Clear();
            NotificationData.Save();
        }

        private void Schedule(NotificationType type, string title, string text, DateTime fireTime)
        {
            var notification = new AndroidNotification { Title = title, Text = text, FireTime = fireTime };
            // The id returned here is the one later passed to CancelScheduledNotification.
            int id = AndroidNotificationCenter.SendNotification(notification, CHANNEL_ID);
            NotificationData.Data.Notifications.Add(new NotificationData.SetNotification
            {
                notificationId = id,
                notificationType = type
            });
        }
    }
}
