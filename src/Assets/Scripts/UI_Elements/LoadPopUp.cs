/*
 * Loads saved progress from PlayFab. The game is loaded only when the client is logged in. On
 * success it resets to mall 1, marks the tutorial as finished, and loads scene 1 asynchronously.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadPopUp : MonoBehaviour
{
    public GameObject loadingContainer;

    void Start()
    {
    }

    void Update()
    {
    }

    public void LoadGame()
    {
        if(PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            loadingContainer.SetActive(true);
            SingletonPermanent<PlayFabManager>.Instance.GetPlayerData(() =>
            {
                SingletonPermanent<GameManager>.Instance.currentMall = 1;
                PlayerPrefs.SetInt("CurrentMall", 1);
                PlayerPrefs.SetString("TutorialFinished", "true");
                SingletonPermanent<GameManager>.Instance.switchMalls = true;
                // Stops all running tweens before the scene changes.
                LeanTween.cancelAll();
                StartCoroutine(LoadMallScene());
                
            }, () =>
                {
                    // On failure, shows a notification that stays until closed and hides the
                    // loading view.
                    Singleton<NotificationManager>.Instance.MakeNotification("NoInternetError", pAutoClose: false);
                    loadingContainer.SetActive(false);
                });
        }
        
    }
    IEnumerator LoadMallScene()
    {
        var asyncLoad = SceneManager.LoadSceneAsync(1);
        while (!asyncLoad.isDone)
            yield return null;
        
    }
}
