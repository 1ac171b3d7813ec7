// The game's own cashier sign of a floor: level, time and checkout progress; its click runs the floor's action.
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SignCashier : MonoBehaviour
{
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI timeEffectText;
    public Image progressImage;

    [HideInInspector]
    public float _cashierPercent;

    private FloorBase _floor;
    private Stepper _stepper;

    public void InitButton(UnityAction pAction, FloorBase pFloor)
    {
        _floor = pFloor;
        GetComponent<Button>().onClick.AddListener(pAction);
        // Listeners run in the order they were added: the floor's action first, then the tutorial
        // step.
        GetComponent<Button>().onClick.AddListener(TutorialCallBack);
        timeEffectText.gameObject.SetActive(false);
    }

    // The tutorial's step after the elevator: the first look at the cashier lets the new floor's step follow.
    private void TutorialCallBack()
    {
        // Only a count of 3 moves on, to 4. Any other count is left as it is.
        if (Singleton<FloorManager>.Instance.tutorialCounter == 3)
        {
            Singleton<FloorManager>.Instance.tutorialCounter++;
        }
    }

    public void MakeTimeEffect(string pText)
    {
        timeEffectText.text = pText;
        timeEffectText.gameObject.SetActive(true);
        // Cancels an earlier pending hide, so a new effect stays up for its full second.
        LeanTween.cancel(timeEffectText.gameObject);
        LeanTween.delayedCall(timeEffectText.gameObject, 1.0f, () => { timeEffectText.gameObject.SetActive(false); });
    }

    public void UpdateStepper(int pSteps)
    {
        if (_stepper != null)
        {
            _stepper.UpdateSteps(pSteps);
        }
    }

    public void SetLevel(int pLevel)
    {
        levelText.text = LocalizationManager.GetTranslation("LEVEL") + " " + pLevel;
    }

    public void SetTime(int pSteps)
    {
        timeText.text = ToolCollection.StepsToTime(pSteps, true);
    }

    public void SetCashierPercent(float pPercent)
    {
        _cashierPercent = pPercent;
    }

    public void SetPercent(float pPercent)
    {
        progressImage.fillAmount = pPercent;
    }

    public void StartProgress(int pSteps, bool pLoop, int pForwardSteps, float pCashierPercent)
    {
        if (_stepper != null)
        {
            _stepper.CancelStepper();
        }

        SetCashierPercent(pCashierPercent);
        // A stepper cancelled during a step pass still gets that pass: its callbacks act only while it is the current one.
        Stepper tStepper = null;
        // A looping stepper fills the bar on every completion and stays current. A one-shot
        // stepper clears itself.
        tStepper = _stepper = new Stepper(pSteps, pLoop, () =>
        {
            if (_stepper != tStepper)
            {
                return;
            }
            SetPercent(1.0f);
            if (!pLoop)
            {
                _stepper = null;
            }
        }, () =>
        {
            if (_stepper == tStepper)
            {
                SetPercent(tStepper.GetPercentComplete(LeanTweenType.linear));
            }
        }, 0, pForwardSteps);
    }
}
