using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using I2.Loc;
#if !NO_UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif

public class PopUpPrestige : MonoBehaviour
{
    public void PrestigeReset(){
        PlayerPrefs.DeleteKey("Mall" + SingletonPermanent<GameManager>.Instance.GetMallString());
        SingletonPermanent<GameManager>.Instance.switchMalls = true;
        LeanTween.cancelAll();
        Singleton<GuiManager>.Instance.loadingContainer.SetActive(true);
        StartCoroutine(LoadMallScene());
    }

    IEnumerator LoadMallScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
