// Stands in for the Simple Android Notifications plug-in: keeps the scheduled local notifications by id; none is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star }

    public class NotificationParams
    {
        public int Id { get; set; }
        public TimeSpan Delay { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Ticker { get; set; }
        public bool Sound { get; set; }
        public bool Vibrate { get; set; }
        public bool Light { get; set; }
        public NotificationIcon SmallIcon { get; set; }
        public Color SmallIconColor { get; set; }
    }

    public class NotificationManager
    {
        public static NotificationManager Instance { get; } = new NotificationManager();
        public readonly Dictionary<int, NotificationParams> scheduled = new Dictionary<int, NotificationParams>();
        public int Send(NotificationParams p) { scheduled[p.Id] = p; return p.Id; }
        public void Cancel(int id) => scheduled.Remove(id);
    }
}
