/*
 * Moves a pooled object along a PolyLine and hands it back to the "Assets" pool. Init builds two
 * steppers: one of pSteps steps tied to Deactivate, and one of 30 steps tied to Step, whose
 * progress positions the object. Deactivate cancels both steppers, runs the caller's callback and
 * then despawns.
 */
using UnityEngine;

public class DollarSmall : MonoBehaviour
{
    private Stepper _stepper;

    private Stepper _moveStepper;

    public PolyLine _polyLine;

    private System.Action _callback;

    public void Init(int pSteps, PolyLine pPolyLine, System.Action pCallback, int pForward)
    {
        _stepper = new Stepper(pSteps, false, Deactivate, null, 0, pForward);

        _moveStepper = new Stepper(30, true, null, Step);

        _callback = pCallback;

        _polyLine = pPolyLine;
    }

    public void UpdateStepper(int pSteps)
    {
        // This guard lets the method be called before Init without a null dereference.
        if (_stepper != null)
        {
            _stepper.UpdateSteps(pSteps);
        }
    }

    public void Step()
    {
        transform.position = _polyLine.GetPointOnPathPercent(_moveStepper.GetPercentComplete(LeanTweenType.linear));
    }

    public void Deactivate()
    {
        // Both steppers are cancelled before the despawn, so neither keeps driving this instance
        // once it is back in the pool.
        _moveStepper.CancelStepper();

        _stepper.CancelStepper();

        if (_callback != null)
        {
            _callback();
        }

        PathologicalGames.PoolManager.Pools["Assets"].Despawn(transform);
    }

    void OnSpawned() { }

    void OnDespawned() { }
}
