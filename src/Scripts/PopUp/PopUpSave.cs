/*
 * Saves progress through PlayFabManager behind a loading overlay. Success closes all pop-ups and
 * shows a confirmation; failure shows a no-internet notice.
 */
using UnityEngine;

public class PopUpSave : MonoBehaviour
{

    public GameObject loadingContainer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

 

    public void SaveGame()
    {
        loadingContainer.SetActive(true);
        // The first callback handles success and the second handles failure; both hide the
        // overlay.
        SingletonPermanent<PlayFabManager>.Instance.SetData(() => {
            loadingContainer.SetActive(false);
            Singleton<GuiManager>.Instance.RemovePopUps();
            Singleton<NotificationManager>.Instance.MakeNotification("SaveSuccess");
        }, () => {
            Singleton<NotificationManager>.Instance.MakeNotification("NoInternetError");
            loadingContainer.SetActive(false);
        });

    }


}
