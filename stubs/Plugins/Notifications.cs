// Stand-in for the Simple Android Notifications plug-in (the device's push notices): plain. Send keeps the notice
// in a public static list and prints it; CancelAll clears the list and prints. Engine.OnReset clears the list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Heart = 0,
        Dollar = 1
    }

    public static class NotificationManager
    {
        public static List<string> Scheduled = new List<string>();
        private static int lastId;

        static NotificationManager()
        {
            Engine.OnReset += () =>
            {
                Scheduled.Clear();
                lastId = 0;
            };
        }

        public static int Send(TimeSpan pDelay, string pTitle, string pMessage, Color pSmallIconColor, NotificationIcon pSmallIcon = NotificationIcon.Heart)
        {
            string tNotice = "in " + TimeSpan.FromSeconds(Math.Round(pDelay.TotalSeconds)) + ": " + pTitle + " - " + pMessage;
            Scheduled.Add(tNotice);
            if (!Debug.Quiet)
            {
                Console.WriteLine("[Push] " + tNotice);
            }
            return ++lastId;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            if (!Debug.Quiet)
            {
                Console.WriteLine("[Push] all cancelled");
            }
        }
    }
}
