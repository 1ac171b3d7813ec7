/*
 * Singleton that moves the elevator along a PolyLine with a Stepper and switches its delivery-guy
 * and burn visuals. Init has to run before Step is driven, since Step reads the stepper and path
 * it stores. Every Step reads the stepper's progress through the tween type chosen in Init
 * (easeInOutSine by default). Deactivate only runs the stored callback and does not cancel the
 * stepper.
 */
using UnityEngine;
using PathologicalGames;
using TMPro;

public class Elevator : Singleton<Elevator> 
{
    private Stepper _stepper;

    public PolyLine _polyLine;

    private System.Action _callBack;

    public Transform elevatorPoint;

    public Transform productPoint;

    public Transform boxPosition;

    public Transform deliveryBox;

    private LeanTweenType _tweenType;

    public GameObject deliveryGuy;

    public GameObject deliveryGuyOutline;

    public GameObject deliveryBoxOutline;

    public SpriteRenderer elevatorGuySprite;

    public Sprite elevatorGuyImage;

    public Sprite elevatorGuyBurnImage;

    /// <summary>
    /// Only the sprite changes. true shows elevatorGuyBurnImage and false restores
    /// elevatorGuyImage.
    /// </summary>
    public void SetElevatorBurn(bool pActive)
    {
        if (pActive)
        {
            elevatorGuySprite.sprite = elevatorGuyBurnImage;
        }
        else
        {
            elevatorGuySprite.sprite = elevatorGuyImage;
        }
    }

    public void SetOnStart(Transform pPosition)
    {
        // This snaps to a position at once, with no stepper involved.
        transform.position = pPosition.position;
    }

    public void Init(int pSteps, PolyLine pPolyLine, System.Action pCallback, LeanTweenType pTweenType = LeanTweenType.easeInOutSine)
    {
        _stepper = new Stepper(pSteps, false, Deactivate, Step);

        _callBack = pCallback;

        // The tween type is stored so every Step of this run uses the same easing.
        _tweenType = pTweenType;

        _polyLine = pPolyLine;
    }

    public void Step()
    {
        transform.position = _polyLine.GetPointOnPathPercent(_stepper.GetPercentComplete(_tweenType));
    }

    public void Deactivate()
    {
        if (_callBack != null)
        {
            _callBack();
        }
    }

    public void SetDeliveryGuy(bool pActive)
    {
        deliveryGuy.SetActive(pActive);
    }

    public void SetDeliveryGuyOutline(bool pActive)
    {
        deliveryGuyOutline.SetActive(pActive);
    }
}
