/*
 * Animates a sign in an endless cycle, started on Start: one full spin over a second, then a slide
 * 2 units left and back, after which the cycle is scheduled again in 2 seconds.
 */
using UnityEngine;

public class SignSpinner : Singleton<SignSpinner>
{

    public GameObject sign;
    Vector3 startPosition;

    void Start() {
        // The start position is captured once so every slide returns to the same x.
        startPosition = sign.transform.localPosition;

        ActivateSignSpinner();
    }

    void Update() {

    }

    public void ActivateSignSpinner() {
        Loop();
    }

    public void Loop()
    {
        LeanTween.rotateAroundLocal(sign, Vector3.forward, 360, 1.0f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocalX(sign, startPosition.x - 2, 0.5f).setDelay(1);
        LeanTween.moveLocalX(sign, startPosition.x, 0.5f).setDelay(1.5f);
        LeanTween.delayedCall(gameObject, 2, Loop);
    }
}
