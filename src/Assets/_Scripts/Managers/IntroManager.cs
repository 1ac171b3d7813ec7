/*
 * Runs the intro scene. It shows the first canvas for two seconds, then the logo canvas. It then
 * starts the PlayFab login, or on first run opens the privacy dialog, whose accept button stores a
 * PlayerPrefs flag and then logs in. Continue applies the loaded title data, meaning the ad
 * provider for AdsManager and the coin pack amounts for PurchaseManager, and loads the main scene
 * after four seconds. Start also keeps a session count in PlayerPrefs.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class IntroManager : Singleton<IntroManager>
{
    public Canvas logoCanvas;
    public Canvas cyneRaCanvas;
    public TextMeshProUGUI buildText;
    public GameObject privacyContainer;

    string playFabIdAndroid = "YOUR_PLAYFAB_TITLE_ID_ANDROID";
    string playFabIdiOS = "YOUR_PLAYFAB_TITLE_ID_IOS";

    // Use this for initialization
    void Start ()
    {
        buildText.text = GameManager.Instance.buildID;
        if (GameManager.Instance.userID != string.Empty)
        {
            buildText.text += " ID: " + GameManager.Instance.userID;
            buildText.text += "-" + GameManager.Instance.userSegment;
        }
            

        cyneRaCanvas.gameObject.SetActive(true);
        logoCanvas.gameObject.SetActive(false);

        LeanTween.delayedCall(2f, () =>
        {
            cyneRaCanvas.gameObject.SetActive(false);
            logoCanvas.gameObject.SetActive(true);

            // Only the key's presence is checked, and its stored value is never read.
            if (PlayerPrefs.HasKey("Privacy"))
            {
                PlayFabManager.Instance.Login();
            }
            else
            {
                OpenPrivacyDialog();
            }
        });

        // Runs at once, before the delayed call fires, so each Start adds one: the first run reads
        // 0 and stores 1.
        GameManager.Instance.sessionNumber = PlayerPrefs.GetInt("SessionCount", 0);
        PlayerPrefs.SetInt("SessionCount", ++GameManager.Instance.sessionNumber);
    }

    void OpenPrivacyDialog()
    {
        privacyContainer.SetActive(true);
    }

    public void AcceptAndContinue()
    {
        PlayerPrefs.SetString("Privacy", "true");
        privacyContainer.SetActive(false);
        PlayFabManager.Instance.Login();
    }

    public void Decline()
    {
        // Application.Quit does nothing in the Unity editor, so there the dialog stays open.
        Application.Quit();
    }

    public void OpenPrivacyLink()
    {
        Application.OpenURL(GameManager.Instance.privacyWWW);
    }

    public void Continue()
    {
        // Repeats Start's label so it shows the userID and segment as they are now.
        buildText.text = GameManager.Instance.buildID;
        if (GameManager.Instance.userID != string.Empty)
        {
            buildText.text += " ID: " + GameManager.Instance.userID;
            buildText.text += "-" + GameManager.Instance.userSegment;
        }
        //overwrite ad provider if available
        AdsManager.Instance.SetProvider(PlayFabManager.Instance.buyMoreTitleData.adProvider);

        // With a null array or fewer than six amounts, all six pack amounts keep their current
        // values.
        if (PlayFabManager.Instance.shopTitleData.coinPackAmount != null && PlayFabManager.Instance.shopTitleData.coinPackAmount.Length >= 6)
        {
            PurchaseManager.Instance.megacoins1Amount = PlayFabManager.Instance.shopTitleData.coinPackAmount[0];
            PurchaseManager.Instance.megacoins2Amount = PlayFabManager.Instance.shopTitleData.coinPackAmount[1];
            PurchaseManager.Instance.megacoins3Amount = PlayFabManager.Instance.shopTitleData.coinPackAmount[2];
            PurchaseManager.Instance.megacoins4Amount = PlayFabManager.Instance.shopTitleData.coinPackAmount[3];
            PurchaseManager.Instance.megacoins5Amount = PlayFabManager.Instance.shopTitleData.coinPackAmount[4];
            PurchaseManager.Instance.megacoins6Amount = PlayFabManager.Instance.shopTitleData.coinPackAmount[5];
        }

        LeanTween.delayedCall(4f, () =>
        {
            SceneManager.LoadScene((int)Scenes.MAIN);
        });
    }

}
