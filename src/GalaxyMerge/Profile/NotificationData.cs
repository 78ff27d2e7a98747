/*
 * Keeps a list that pairs each notification id with its NotificationType; the list is empty for a
 * new profile.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalaxyMerge.Profile
{
    public class NotificationData : ProfileNode<NotificationData.NotificationDataContainer, NotificationData>
    {
        public override NotificationDataContainer GetDefaultData()
        {
            return new NotificationDataContainer
            {
                Notifications = new List<SetNotification>(),
            };
        }

        [Serializable]
        public class NotificationDataContainer
        {
            public List<SetNotification> Notifications;
        }

        [Serializable]
        public class SetNotification
        {
            /// <summary>
            /// These lowercase field names are the JSON keys that both serializers use for each
            /// entry.
            /// </summary>
            public int notificationId;
            public NotificationType notificationType;
        }
    }
}
