/*
 * Schedules Android local reminders while the app is out of focus and clears them when the player
 * returns. Start and regaining focus cancel every pending notification and reset the guard flag.
 * Losing focus calls SetNotification, which, when notifications are enabled in the save data,
 * sends reminders for 1, 3 and 7 days later.
 */
using System;
using Assets.SimpleAndroidNotifications;
using UnityEngine;

public class PushNotificationManager : Singleton<PushNotificationManager>
{
    /// <summary>
    /// Guards against scheduling a second batch when focus is lost again before it is regained.
    /// </summary>
    bool pushNotificationSet = false;

    private void OnApplicationQuit()
    {
        
    }

    void Start()
    {
        pushNotificationSet = false;
        Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();   
    }

    public void OnApplicationFocus(bool pFocus)
    {
        if (pFocus)
        {
            pushNotificationSet = false;
            Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
        }
        else
        {
            SetNotification();
        }
    }

    public void SetNotification()
    {
        if (!pushNotificationSet && Singleton<SaveGameManager>.Instance.notificationsEnabled)
        {
            pushNotificationSet = true;
            Assets.SimpleAndroidNotifications.NotificationManager.Send(TimeSpan.FromDays(1), "Idle Shop Empire", "Collect your idle cash!", new Color(1, 0.3f, 0.15f), NotificationIcon.Heart);
            Assets.SimpleAndroidNotifications.NotificationManager.Send(TimeSpan.FromDays(3), "Idle Shop Empire", "Collect your idle cash!", new Color(1, 0.3f, 0.15f), NotificationIcon.Heart);
            Assets.SimpleAndroidNotifications.NotificationManager.Send(TimeSpan.FromDays(7), "Idle Shop Empire", "Your customers miss you!", new Color(1, 0.3f, 0.15f), NotificationIcon.Heart);

            if (PlayerPrefs.HasKey("megaCoinsTimeFree"))
            {
                // The remaining free mega coin wait is recomputed first and read as minutes, so a
                // value of 90 schedules the notice 1.5 hours out.
                Singleton<SaveGameManager>.Instance.CalculateMegaCoinTimeFree();

                TimeSpan time = TimeSpan.FromMinutes(Singleton<SaveGameManager>.Instance.megaCoinsLeftFree);
                Assets.SimpleAndroidNotifications.NotificationManager.Send(
                    time, "Idle Shop Empire", "Free Mega Coins are available!", new Color(1, 0.3f, 0.15f),
                    NotificationIcon.Dollar);
            }
        }
    }

    void Update()
    {
        
    }
}
