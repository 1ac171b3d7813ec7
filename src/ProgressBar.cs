/*
 * Fills a pooled image bar from a Stepper's progress, coloured red for angry and green otherwise,
 * and returns the bar to the "Assets" pool through Deactivate.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public UIElementAnchor anchor;
    public Image progressBar;
    public Image progressBarBG;
    Stepper _stepper;

    public void Init(int pSteps, bool pAngry = false)
    {
        _stepper = new Stepper(pSteps, false, Deactivate, Step);
        // The colour is set on every Init, so a reused bar never keeps the colour from its
        // previous use.
        if (pAngry)
        {
            progressBar.color = Color.red;
        }
        else
        {
            progressBar.color = Color.green;
        }
    }

    void SetPercent(float pPercent)
    {
        progressBar.fillAmount = pPercent;
    }

    public void Step()
    {
        SetPercent(_stepper.GetPercentComplete());
    }

    public void Cancel()
    {
        // Guards Deactivate and Cancel when Init never created a stepper.
        if (_stepper != null)
        {
            _stepper.CancelStepper();
        }
    }

    public void Deactivate()
    {
        Cancel();
        PoolManager.Pools["Assets"].Despawn(this.transform);
    }
}
