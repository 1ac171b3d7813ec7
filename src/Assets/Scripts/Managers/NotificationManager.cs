using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class NotificationManager : Singleton<NotificationManager>
{
    public GameObject background;
    public GameObject[] allNotifications;
    private Coroutine currentNot;

    public List<NotificationContainer> notificationQueue;

    private bool buisy = false;

    private void Awake()
    {
        notificationQueue = new List<NotificationContainer>();

        RemoveNotifications();
    }

    public void MakeNotification(string pName, string[] pParameters = null, bool pAutoClose = true)
    {
        NotificationContainer temp = new NotificationContainer();
        temp.name = pName;
        temp.parameters = pParameters;
        temp.autoClose = pAutoClose;

        notificationQueue.Add(temp);

        if (!buisy)
            CheckNotification();
    }

    private void CheckNotification()
    {
        if(notificationQueue.Count > 0)
        {
            buisy = true;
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
                        currentNot = StartCoroutine(AutoClose());
                }
            }
        }
        else
        {
            buisy = false;
        }
    }

    public void CancelNotification()
    {
        if (currentNot != null)
        {
            StopCoroutine(currentNot);
            currentNot = null;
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

        if(notificationQueue.Count > 0)
            notificationQueue.RemoveAt(0);
        CheckNotification();
    }
}
