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

public class PopUpMallSelection : Singleton<PopUpMallSelection> {
    public GameObject loadingContainer;
    public Transform[] mall1Floors, mall2Floors, mall3Floors;
    public RectTransform content;
    int floorsMall1 = 1, floorsMall2 = 1, floorsMall3 = 1;

    SaveGameManager.Mall mall1, mall2, mall3;

    public MiniPopUpMallSelect[] miniPopUps;

    public void Init(bool pFirstLoad = true){
        miniPopUps[0].buyContainer.SetActive(false);
        miniPopUps[0].lockedContainer.SetActive(false);
        miniPopUps[0].unlockedContainer.SetActive(false);
        miniPopUps[0].comingSoon.SetActive(false);
        miniPopUps[1].buyContainer.SetActive(false);
        miniPopUps[1].lockedContainer.SetActive(false);
        miniPopUps[1].unlockedContainer.SetActive(false);
        miniPopUps[1].comingSoon.SetActive(false);
        miniPopUps[2].buyContainer.SetActive(false);
        miniPopUps[2].lockedContainer.SetActive(false);
        miniPopUps[2].unlockedContainer.SetActive(false);
        miniPopUps[2].comingSoon.SetActive(false);
        loadingContainer.SetActive(false);
        if (pFirstLoad)
        {
            content.anchoredPosition = Vector2.zero;
            if (PlayerPrefs.HasKey("Mall"))
            {
                mall1 = JsonUtility.FromJson<SaveGameManager.Mall>(PlayerPrefs.GetString("Mall"));
                floorsMall1 = mall1.allFloors.Count;
            }
            else
            {
                mall1 = new SaveGameManager.Mall();
                mall1.allFloors = new List<SaveGameManager.Mall.Floor>();
                mall1.currentMoney = "0";
            }

            if (PlayerPrefs.HasKey("Mall_2"))
            {
                mall2 = JsonUtility.FromJson<SaveGameManager.Mall>(PlayerPrefs.GetString("Mall_2"));
                floorsMall2 = mall2.allFloors.Count;
            }
            else
            {
                mall2 = new SaveGameManager.Mall();
                mall2.allFloors = new List<SaveGameManager.Mall.Floor>();
                mall2.currentMoney = "0";
            }

            if (PlayerPrefs.HasKey("Mall_3"))
            {
                mall3 = JsonUtility.FromJson<SaveGameManager.Mall>(PlayerPrefs.GetString("Mall_3"));
                floorsMall3 = mall3.allFloors.Count;
            }
            else
            {
                mall3 = new SaveGameManager.Mall();
                mall3.allFloors = new List<SaveGameManager.Mall.Floor>();
                mall3.currentMoney = "0";
            }
        }

        if(mall1.allFloors.Count >= Singleton<SaveGameManager>.Instance.mallAvailableAfterFloor){
            UnlockMall(2);
        }

        if (mall2.allFloors.Count >= Singleton<SaveGameManager>.Instance.mallAvailableAfterFloor)
        {
            UnlockMall(3);
        }

        UpdateMalls();
        string mallString = LocalizationManager.GetTermTranslation("MALL");

        miniPopUps[1].headline.text = mallString + " 2";
        for (int i = 18; i >= 0; i--){
            if (i < 20 - floorsMall2){
                mall2Floors[i].gameObject.SetActive(false);
            }
            else
            {
                mall2Floors[i].gameObject.SetActive(true);
            }
        }

        miniPopUps[2].headline.text = mallString + " 3";
        for (int i = 18; i >= 0; i--)
        {
            if (i < 20 - floorsMall3)
            {
                mall3Floors[i].gameObject.SetActive(false);
            }
            else
            {
                mall3Floors[i].gameObject.SetActive(true);
            }
        }
    }

    private void UpdateMalls(){
        miniPopUps[0].unlockedContainer.SetActive(true);
        BigMoney moneyMall1 = new BigMoney();
        if (SingletonPermanent<GameManager>.Instance.currentMall == 1){
            mall1.currentMoney = Singleton<FloorManager>.Instance.currentMoney.GetString();
            floorsMall1 = Singleton<FloorManager>.Instance.allFloors.Count;
            miniPopUps[0].buttonSelect.gameObject.SetActive(false);
            miniPopUps[0].numbers.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,10f);
            moneyMall1.CreateFromString(Singleton<FloorManager>.Instance.currentMoney.GetString());
        }
        else
        {
            moneyMall1.CreateFromString(mall1.currentMoney);
            miniPopUps[0].numbers.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 37);
        }
        string mallString = LocalizationManager.GetTermTranslation("MALL");
        string floorsMall1String = LocalizationManager.GetTermTranslation("FLOORS");
        string cashMall1String = LocalizationManager.GetTermTranslation("CASH");

        miniPopUps[0].headline.text = mallString + " 1";
        miniPopUps[0].numbers.text = floorsMall1String + "\n" + floorsMall1 + "/20<size=50%>\n\n<size=100%>" + cashMall1String + "\n$" + moneyMall1.GetNumberString(false);

        for (int i = 18; i >= 0; i--)
        {
            if (i < 20 - floorsMall1)
            {
                mall1Floors[i].gameObject.SetActive(false);
            }
            else
            {
                mall1Floors[i].gameObject.SetActive(true);
            }
        }

        if (miniPopUps[1].available){
            if (Singleton<SaveGameManager>.Instance.unlockedMalls.malls.Contains(2)){
                miniPopUps[1].unlockedContainer.SetActive(true);
                BigMoney moneyMall2 = new BigMoney();
                if (SingletonPermanent<GameManager>.Instance.currentMall == 2){
                    mall2.currentMoney = Singleton<FloorManager>.Instance.currentMoney.GetString();
                    floorsMall2 = Singleton<FloorManager>.Instance.allFloors.Count;
                    miniPopUps[1].buttonSelect.gameObject.SetActive(false);
                    miniPopUps[1].numbers.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 10f);
                    moneyMall2.CreateFromString(Singleton<FloorManager>.Instance.currentMoney.GetString());
                }
                else
                {
                    miniPopUps[1].numbers.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 37f);
                    moneyMall2.CreateFromString(mall2.currentMoney);
                }

                string floorsMall2String = LocalizationManager.GetTermTranslation("FLOORS");
                string cashMall2String = LocalizationManager.GetTermTranslation("CASH");

                miniPopUps[1].numbers.text = floorsMall2String + "\n" + floorsMall2 + "/20<size=50%>\n\n<size=100%>" + cashMall2String + "\n$" + moneyMall2.GetNumberString(false);
            }
            else
            {
                miniPopUps[1].lockedContainer.SetActive(true);
            }
        }
        else
        {
            miniPopUps[1].comingSoon.SetActive(true);
        }
        
        if (miniPopUps[2].available)
        {
            if (Singleton<SaveGameManager>.Instance.unlockedMalls.malls.Contains(3))
            {
                miniPopUps[2].unlockedContainer.SetActive(true);
                if (SingletonPermanent<GameManager>.Instance.currentMall == 3)
                {
                    mall3.currentMoney = Singleton<FloorManager>.Instance.currentMoney.GetString();
                    floorsMall3 = Singleton<FloorManager>.Instance.allFloors.Count;
                    miniPopUps[2].buttonSelect.gameObject.SetActive(false);
                    miniPopUps[2].numbers.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 10f);
                }
                else
                {
                    miniPopUps[2].numbers.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 37f);
                }
                BigMoney moneyMall3 = new BigMoney();
                moneyMall3.CreateFromString(mall3.currentMoney);
                string floorsMall3String = LocalizationManager.GetTermTranslation("FLOORS");
                string cashMall3String = LocalizationManager.GetTermTranslation("CASH");

                miniPopUps[2].numbers.text = floorsMall3String + "\n" + floorsMall3 + "/20<size=50%>\n\n<size=100%>" + cashMall3String + "\n$" + moneyMall3.GetNumberString(false);
            }
            else
            {
                miniPopUps[2].lockedContainer.SetActive(true);
            }
        }
        else
        {
            miniPopUps[2].comingSoon.SetActive(true);
        }
    }

    public void SelectMall(int pMall){
        if (pMall != SingletonPermanent<GameManager>.Instance.currentMall){
            loadingContainer.SetActive(true);
            SingletonPermanent<GameManager>.Instance.switchMalls = true;
            Singleton<SaveGameManager>.Instance.SaveGame();
            SingletonPermanent<GameManager>.Instance.SetMall(pMall);
            LeanTween.cancelAll();
            StartCoroutine(LoadMallScene());
        }
    }

    IEnumerator LoadMallScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    public void UnlockMall(int pMall){
        if (!Singleton<SaveGameManager>.Instance.unlockedMalls.malls.Contains(pMall)){
            Singleton<SaveGameManager>.Instance.unlockedMalls.malls.Add(pMall);
            Singleton<SaveGameManager>.Instance.SaveUnlockedMalls();
        }
    }
}
