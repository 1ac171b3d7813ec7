/*
 * Slides two elevator doors open or shut over a Stepper run. Awake records the doors' scene
 * positions as closed and derives the open positions distance units apart. Init picks the
 * direction, step count, delay and callback. Step eases both doors with easeOutSine, and
 * Deactivate applies one more Step before invoking the callback. OpenDirect jumps to open with no
 * animation.
 */
using UnityEngine;

public class ElevatorDoors : MonoBehaviour
{
    public Transform leftDoor;
    public Transform rightDoor;

    public GameObject doorOutline;

    private Stepper _stepper;
    private System.Action _callBack;

    private bool _close;

    private Vector3 startLeft;
    private Vector3 startRight;
    private Vector3 endLeft;
    private Vector3 endRight;
	public float distance = 6.5f;

    private void Awake()
    {
        // The positions the doors have at Awake count as closed. With distance 6.5 and both doors
        // at x 0, they open to −6.5 and +6.5.
        startLeft = leftDoor.localPosition;
        startRight = rightDoor.localPosition;
        endLeft = startLeft + Vector3.left * distance;
        // Subtracting Vector3.left moves the right door toward +x.
        endRight = startRight - Vector3.left * distance;
    }

    public void Init(int pSteps, bool pClose, int pDelay = 0, System.Action pCallback = null)
    {
        _stepper = new Stepper(pSteps, false, Deactivate, Step, pDelay);

        _callBack = pCallback;

        _close = pClose;
    }

    public void OpenDirect()
    {
        // This uses the current distance, so a value changed after Awake can differ from the
        // cached endLeft and endRight.
        leftDoor.localPosition = startLeft + Vector3.left * distance;
        rightDoor.localPosition = startRight - Vector3.left * distance;
    }

    public void Step()
    {
        if (!_close)
        {
            leftDoor.localPosition = startLeft + Vector3.left * distance * _stepper.GetPercentComplete(LeanTweenType.easeOutSine);
            rightDoor.localPosition = startRight - Vector3.left * distance * _stepper.GetPercentComplete(LeanTweenType.easeOutSine);
        }
        else
        {
            // Closing starts from the cached open positions and moves back. At full progress the
            // left door is at endLeft + distance × right, which equals startLeft.
            leftDoor.localPosition = endLeft - Vector3.left * distance * _stepper.GetPercentComplete(LeanTweenType.easeOutSine);
            rightDoor.localPosition = endRight + Vector3.left * distance * _stepper.GetPercentComplete(LeanTweenType.easeOutSine);
        }
    }

    public void Deactivate()
    {
        // This extra Step places the doors using the stepper's final progress before the callback
        // runs.
        Step();

        if(_callBack != null)
        {
            _callBack.Invoke();
        }
    }
}
