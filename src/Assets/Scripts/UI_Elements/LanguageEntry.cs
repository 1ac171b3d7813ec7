/*
 * Language picker entry. OnEnable shows the selected or the select button depending on whether
 * this entry's languageName is the current I2 language, and Select makes it the current language
 * and closes the pop-ups.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class LanguageEntry : MonoBehaviour
{
    public string languageName;
    public TextMeshProUGUI languageNameText;
    public GameObject buttonSelected;
    public GameObject buttonSelect;

    public void Select()
    {
        LocalizationManager.CurrentLanguage = languageName;
        Singleton<GuiManager>.Instance.RemovePopUps();
    }

    private void OnEnable()
    {
        // This is an exact string match, so languageName must equal the language name I2 uses.
        if(LocalizationManager.CurrentLanguage == languageName)
        {
            buttonSelected.SetActive(true);
            buttonSelect.SetActive(false);
        }
        else
        {
            buttonSelected.SetActive(false);
            buttonSelect.SetActive(true);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
