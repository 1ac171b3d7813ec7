// The game's own delivery truck at the elevator's base: drives in while the elevator
// comes down, unloads the delivery box into the elevator, drives off; on Steppers.
using UnityEngine;

public class DeliveryTruck : MonoBehaviour
{
    public Transform boxPoint;
    /// <summary>
    /// Both offsets are local, relative to where the truck is parked.
    /// </summary>
    public Vector3 enterOffset = new Vector3(-80.0f, 0.0f, 0.0f);
    public Vector3 exitOffset = new Vector3(80.0f, 0.0f, 0.0f);
    public int driveOffSteps = 150;
    public int boxSteps = 50;

    private Vector3 _parkPosition;
    private Stepper _driveStepper;
    private Stepper _boxStepper;
    private PolyLine _drivePath;
    private PolyLine _boxPath;

    private void Awake()
    {
        // The park position is the truck's placement in the scene, captured before any drive moves
        // it.
        _parkPosition = transform.localPosition;
    }

    public void EnterAnimation()
    {
        // The drive in takes as many steps as the elevator's descent, so the truck parks as the
        // elevator arrives.
        Drive(_parkPosition + enterOffset, _parkPosition, FloorManager.Instance.elevatorDescentDuration, LeanTweenType.easeOutSine);
    }

    public void MakeBoxAnimation()
    {
        if (_boxStepper != null)
        {
            _boxStepper.CancelStepper();
        }

        Elevator tElevator = FloorManager.Instance.elevator;
        DeliveryBox tBox = tElevator.deliveryBox.GetComponent<DeliveryBox>();
        // The box gets its carry layer for the transfer and gets it back with false on arrival.
        tBox.SetLayer(true);

        _boxPath = new PolyLine();
        _boxPath._points = new Vector3[] { boxPoint.position, tElevator.boxPosition.position };
        // The box is placed at the truck before the first step runs.
        tElevator.deliveryBox.position = boxPoint.position;

        // A stepper cancelled during a step pass still gets that pass: its callbacks act only while it is the current one.
        Stepper tStepper = null;
        tStepper = _boxStepper = new Stepper(boxSteps, false, () =>
        {
            if (_boxStepper != tStepper)
            {
                return;
            }
            _boxStepper = null;
            tElevator.deliveryBox.position = tElevator.boxPosition.position;
            tBox.SetLayer(false);
            // The truck drives off only after the box has landed.
            Drive(_parkPosition, _parkPosition + exitOffset, driveOffSteps, LeanTweenType.easeInSine);
        }, () =>
        {
            if (_boxStepper == tStepper)
            {
                // The elevator may already be on its way up: follow it.
                _boxPath._points[1] = tElevator.boxPosition.position;
                tElevator.deliveryBox.position = _boxPath.GetPointOnPathPercent(tStepper.GetPercentComplete(LeanTweenType.easeInOutSine));
            }
        });
    }

    private void Drive(Vector3 pFrom, Vector3 pTo, int pSteps, LeanTweenType pTweenType)
    {
        if (_driveStepper != null)
        {
            _driveStepper.CancelStepper();
        }

        _drivePath = new PolyLine();
        _drivePath._points = new Vector3[] { pFrom, pTo };
        // Jumps to the start so the first step begins from there.
        transform.localPosition = pFrom;

        Stepper tStepper = null;
        tStepper = _driveStepper = new Stepper(pSteps, false, () =>
        {
            if (_driveStepper != tStepper)
            {
                return;
            }
            _driveStepper = null;
            transform.localPosition = pTo;
        }, () =>
        {
            if (_driveStepper == tStepper)
            {
                transform.localPosition = _drivePath.GetPointOnPathPercent(tStepper.GetPercentComplete(pTweenType));
            }
        });
    }
}
