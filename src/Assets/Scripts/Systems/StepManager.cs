/*
 * Broadcasts a global step: MakeStep records how many steps to advance and invokes stepper, to
 * which Stepper instances subscribe.
 */
using UnityEngine;
using UnityEngine.Events;

public class StepManager : Singleton<StepManager> {

    [HideInInspector] public UnityEvent stepper;

    public float stepFactor = 0.5f;

    public int stepLength = 1;
    public int normalStepLength = 1;

    public override void Awake() {
        base.Awake();

        stepper = new UnityEvent();
    }


    /// <summary>
    /// The step length stays set until the next call, and listeners read it during Invoke.
    /// </summary>
    public void MakeStep(int pSteps = 2) {
        stepLength = pSteps;
        stepper.Invoke();
    }
}
