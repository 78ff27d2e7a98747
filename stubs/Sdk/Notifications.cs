// Stand-in for Unity's Android mobile notifications (not available here): prints what is scheduled and cancelled
using System;
using System.Globalization;

namespace Unity.Notifications.Android
{
    public enum Importance
    {
        Default
    }

    public class AndroidNotificationChannel
    {
        /// <summary>
        /// This stub drops the description argument, unlike Unity's AndroidNotificationChannel,
        /// which keeps it in its Description property.
        /// </summary>
        public AndroidNotificationChannel(string id, string name, string description, Importance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public Importance Importance { get; set; }
    }

    public struct AndroidNotification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public DateTime FireTime { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        private static int _lastId;

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            Console.WriteLine($"[Notifications] channel {channel.Id} ({channel.Name}, {channel.Importance})");
        }

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            var id = ++_lastId;
            var fireTime = notification.FireTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            Console.WriteLine($"[Notifications] scheduled #{id} on {channelId} at {fireTime}: {notification.Title} - {notification.Text}");
            return id;
        }

        public static void CancelScheduledNotification(int id)
        {
            Console.WriteLine($"[Notifications] cancelled #{id}");
        }
    }
}
