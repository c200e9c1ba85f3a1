// Stand-in for the Area730 local notifications plugin (Area730.Notifications): nothing is posted on a device;
// scheduled notifications are kept in AndroidNotifications.Scheduled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Area730.Notifications
{
    public class Notification
    {
        public int id;
        public string title, body, ticker, smallIcon, largeIcon;
        public TimeSpan delay;
        public bool autoCancel;

        internal Notification Copy() => (Notification)MemberwiseClone();
    }

    public class NotificationBuilder
    {
        readonly Notification n;

        public NotificationBuilder(int id, string title, string body)
        {
            n = new Notification { id = id, title = title, body = body };
        }

        public NotificationBuilder setDelay(TimeSpan delay) { n.delay = delay; return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { n.autoCancel = autoCancel; return this; }
        public NotificationBuilder setTicker(string ticker) { n.ticker = ticker; return this; }
        public NotificationBuilder setSmallIcon(string smallIcon) { n.smallIcon = smallIcon; return this; }
        public NotificationBuilder setLargeIcon(string largeIcon) { n.largeIcon = largeIcon; return this; }

        public Notification build() => n.Copy();
    }

    public static class AndroidNotifications
    {
        // Stand-in only: the pending notifications, in scheduling order.
        public static readonly List<Notification> Scheduled = new List<Notification>();

        static AndroidNotifications()
        {
            Engine.Resetting += Scheduled.Clear;
        }

        // A notification with the id of a pending one replaces it, as on the device.
        public static void scheduleNotification(Notification notification)
        {
            Scheduled.RemoveAll(p => p.id == notification.id);
            Scheduled.Add(notification);
        }

        public static void cancelAll() => Scheduled.Clear();

        // Removes the notifications already shown; the stand-in shows none.
        public static void clearAll() { }
    }
}
