/*
 * Mirrors FloorManager.CashierUpdated while enabled: an active cashier disables the button and
 * hides its container. The first floor's register outline follows this while tutorialCashCount is
 * below 2; at exactly 2, an inactive cashier gets its outline instead.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class TutorialCashierButton : Singleton<TutorialCashierButton> {

    public GameObject container;

    public TextMeshProUGUI signText;

    private void OnEnable() {
        FloorManager.CashierUpdated += OnCashierUpdate;
    }

    private void OnDisable() {
        FloorManager.CashierUpdated -= OnCashierUpdate;
    }

    public void OnCashierUpdate(bool pActive) {
        GetComponent<Button>().interactable = !pActive;
        container.SetActive(!pActive);

        if (Singleton<FloorManager>.Instance.tutorialCashCount < 2) {
            Singleton<FloorManager>.Instance.allFloors[0].cashRegisterOutline.SetActive(!pActive);
        }

        if (Singleton<FloorManager>.Instance.tutorialCashCount == 2 && !pActive) {
            Singleton<FloorManager>.Instance.allFloors[0].SetCashierOutline(true);
        }
    }

    /// <summary>
    /// Each call adds another listener; earlier ones are kept.
    /// </summary>
    public void InitButton(UnityAction pAction) {
        GetComponent<Button>().onClick.AddListener(pAction);
    }
}
