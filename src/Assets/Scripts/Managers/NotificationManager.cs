/*
 * Shows queued notification panels one at a time. MakeNotification appends a request, and if
 * nothing is on screen CheckNotification activates the panel whose GameObject name matches the
 * head request, passes its parameters to the panel's INotifications Init, shows the background and
 * can start a four-second auto-close. RemoveNotifications hides everything, drops the head request
 * and calls CheckNotification again, so closing one panel opens the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class NotificationManager : Singleton<NotificationManager>
{
    public GameObject background;
    public GameObject[] allNotifications;
    private Coroutine autoCloseCoroutine;

    public List<NotificationContainer> notificationQueue;

    /// <summary>
    /// Set to true while the head request is being shown and false only once CheckNotification
    /// finds the queue empty.
    /// </summary>
    private bool busy = false;

    private void Awake()
    {
        notificationQueue = new List<NotificationContainer>();

        // The queue is empty here, so this only hides every panel and clears busy.
        RemoveNotifications();
    }

    public void MakeNotification(string pName, string[] pParameters = null, bool pAutoClose = true)
    {
        NotificationContainer notification = new NotificationContainer();
        notification.name = pName;
        notification.parameters = pParameters;
        notification.autoClose = pAutoClose;

        notificationQueue.Add(notification);

        // While busy, the new request just waits in the queue until the current one is removed.
        if (!busy)
            CheckNotification();
    }

    private void CheckNotification()
    {
        if(notificationQueue.Count > 0)
        {
            busy = true;
            for (int i = 0; i < allNotifications.Length; i++)
            {
                if (allNotifications[i].name.Equals(notificationQueue[0].name))
                {
                    allNotifications[i].SetActive(true);

                    if (allNotifications[i].GetComponent<INotifications>() != null)
                    {
                        allNotifications[i].GetComponent<INotifications>().Init(notificationQueue[0].parameters);
                    }

                    background.SetActive(true);

                    if (notificationQueue[0].autoClose)
                        autoCloseCoroutine = StartCoroutine(AutoClose());
                }
            }
        }
        else
        {
            busy = false;
        }
    }

    public void CancelNotification()
    {
        // Stopping the timer first keeps a pending auto-close from later removing the next queued
        // request as well.
        if (autoCloseCoroutine != null)
        {
            StopCoroutine(autoCloseCoroutine);
            autoCloseCoroutine = null;
        }
        RemoveNotifications();
    }

    IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(4.0f);
        RemoveNotifications();
    }

    public void RemoveNotifications()
    {
        background.SetActive(false);
        for (int i = 0; i < allNotifications.Length; i++)
            allNotifications[i].SetActive(false);

        // The head entry is the one on screen, so it is removed before the next one is checked.
        if(notificationQueue.Count > 0)
            notificationQueue.RemoveAt(0);
        CheckNotification();
    }
}
