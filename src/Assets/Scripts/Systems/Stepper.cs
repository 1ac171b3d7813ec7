/*
 * Counts global steps from StepManager toward a goal, running an optional action on each step and
 * a callback once the goal is passed, then restarting or unsubscribing. The constructor subscribes
 * immediately and scales steps, start and delay by StepManager.stepFactor, rounding each.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Stepper {

    private int _stepCount;
    private int _stepGoal;
    private int _delay;
    private bool _loop;
    Action _callBack = null;
    Action _step = null;
    public bool running;
    float factor = 0.5f;

    public Stepper(int pSteps, bool pLoop = false, Action pCallBack = null, Action pStepAction = null, int pDelay = 0, int pForwardSteps = 0) {
        factor = Singleton<StepManager>.Instance.stepFactor;

        // Fewer than 2 steps are raised to 2. Example: factor 0.5 and pSteps 10 give a goal of 5,
        // and pDelay 4 gives 2.
        if (pSteps < 2) {
            pSteps = 2;
        }

        _stepCount = Mathf.RoundToInt(pForwardSteps * factor);
        _stepGoal = Mathf.RoundToInt(pSteps * factor);
        _loop = pLoop;
        _callBack = pCallBack;
        _step = pStepAction;
        _delay = Mathf.RoundToInt(pDelay * factor);
        running = true;
        Singleton<StepManager>.Instance.stepper.AddListener(MakeStep);
    }

    public void UpdateSteps(int pSteps) {
        // Keeps the linear progress fraction under the new goal. Example: 3 of 5 (0.6) with pSteps
        // 20 gives 6 of 10.
        _stepCount = Mathf.RoundToInt(GetPercentComplete(LeanTweenType.linear) * pSteps * factor);
        _stepGoal = Mathf.RoundToInt(pSteps * factor);
    }

    /// <summary>
    /// The delay is used up first, in stepLength units. The goal counts as finished only once the
    /// count exceeds it, so the callback fires one step after reaching it. Looping resets to 0
    /// before stepLength is added.
    /// </summary>
    public virtual void MakeStep() {
        if (_delay > 0) {
            _delay -= Singleton<StepManager>.Instance.stepLength;
            return;
        }

        if (_stepCount > _stepGoal) {
            _stepCount = _stepGoal;

            if (_callBack != null) {
                _callBack();
            }

            if(_loop)
                _stepCount = 0;
            else {
                running = false;
                Singleton<StepManager>.Instance.stepper.RemoveListener(MakeStep);
            }
        }
        else {
            if(_step != null)
                _step();
        }
        _stepCount += Singleton<StepManager>.Instance.stepLength;
    }

     /// <summary>
     /// Cancelling unsubscribes without running the callback and leaves running true.
     /// </summary>
     public void CancelStepper() {
        Singleton<StepManager>.Instance.stepper.RemoveListener(MakeStep);
    }

    public int GetCurrentStep() {
        return _stepCount;
    }

    public float GetPercentComplete(LeanTweenType pTweenType = LeanTweenType.linear) {
        float percent = (float)_stepCount / _stepGoal;

        switch (pTweenType) {
            case LeanTweenType.easeInSine:
                return LeanTween.easeInSine(0, 1, percent);
            case LeanTweenType.easeOutSine:
                return LeanTween.easeOutSine(0, 1, percent);
            case LeanTweenType.easeInOutSine:
                return LeanTween.easeInOutSine(0, 1, percent);
            default:
                return percent;
        }
    }

    public int GetStepsLeft() {
        // After a non-looping finish this is -stepLength, because the count is clamped to the goal
        // and then advanced.
        return _stepGoal - _stepCount;
    }
}
