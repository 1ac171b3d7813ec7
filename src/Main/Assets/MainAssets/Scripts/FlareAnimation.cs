/*
 * Loops a flare forever. It resets the flare to (0, startY), tweens it to endY over moveTime, then
 * waits delayTime and starts again.
 */
using UnityEngine;
using TMPro;

public class FlareAnimation : MonoBehaviour
{
    public RectTransform flare;
    public float startY;
    public float endY;
    public float moveTime = 1;
    public float delayTime = 1;

    public void Start()
    {
        MakeAnimation();
    }

    public void MakeAnimation()
    {
        flare.anchoredPosition = new Vector2(0, startY);
        LeanTween.moveY(flare, endY, moveTime).setOnComplete(() => { 
            // Invoke looks the method up by its name string, so renaming MakeAnimation silently
            // stops the loop.
            Invoke("MakeAnimation", delayTime);
        });
    }
}
