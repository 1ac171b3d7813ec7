/*
 * Mirrors FloorManager.ElevatorUpdated while enabled: an active elevator disables the button and
 * hides its container. The delivery box outline follows this while tutorialStockCount is below 2;
 * at exactly 2, an inactive elevator outlines the delivery guy instead.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class TutorialDeliveryButton : Singleton<TutorialDeliveryButton> {

    public GameObject container;

    public TextMeshProUGUI signText;

    private void OnEnable() {
        FloorManager.ElevatorUpdated += OnElevatorUpdate;
    }

    private void OnDisable() {
        FloorManager.ElevatorUpdated -= OnElevatorUpdate;
    }

    public void OnElevatorUpdate(bool pActive) {
        GetComponent<Button>().interactable = !pActive;
        container.SetActive(!pActive);

        if (Singleton<FloorManager>.Instance.tutorialStockCount < 2) {
            Singleton<FloorManager>.Instance.elevator.deliveryBoxOutline.SetActive(!pActive);
        }

        if (Singleton<FloorManager>.Instance.tutorialStockCount == 2 && !pActive) {
            Singleton<FloorManager>.Instance.elevator.SetDeliveryGuyOutline(true);
        }
    }

    /// <summary>
    /// Each call adds another listener; earlier ones are kept.
    /// </summary>
    public void InitButton(UnityAction pAction) {
        GetComponent<Button>().onClick.AddListener(pAction);
    }
}
