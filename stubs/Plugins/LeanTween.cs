// Stand-in for the LeanTween plug-in (tweens): a small working replacement. Tweens advance on Engine.OnFrame by
// Time.deltaTime, ease with the three sine curves, wait for their delay, loop ping-pong until cancelled and call
// their completion; a tween whose GameObject is destroyed is dropped; Engine.OnReset clears them all.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only linear and the three sine curves exist here; the LeanTween plug-in offers many more ease
/// types.
/// </summary>
public enum LeanTweenType
{
    linear = 0,
    easeInSine = 1,
    easeOutSine = 2,
    easeInOutSine = 3
}

/// <summary>
/// Only four setters are offered here, where the plug-in's LTDescr also has setters such as
/// setOnUpdate and setLoopCount.
/// </summary>
public class LTDescr
{
    internal GameObject gameObject;
    internal float from;
    internal float to;
    internal float time;
    internal float passed;
    internal float delay;
    internal bool pingPong;
    internal bool started;
    internal bool cancelled;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onStart;
    internal Action<float> onUpdate;
    internal Action onComplete;

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }

    public LTDescr setEase(LeanTweenType pEase)
    {
        ease = pEase;
        return this;
    }

    public LTDescr setOnComplete(Action pOnComplete)
    {
        onComplete = pOnComplete;
        return this;
    }

    public LTDescr setDelay(float pDelay)
    {
        delay = pDelay;
        return this;
    }

    // Advances by pDelta seconds; returns true when the tween is finished.
    internal bool Advance(float pDelta)
    {
        if (delay > 0f)
        {
            delay -= pDelta;
            if (delay > 0f)
            {
                return false;
            }
            pDelta = -delay;
        }
        if (!started)
        {
            started = true;
            if (onStart != null)
            {
                onStart();
            }
        }
        passed += pDelta;
        float tRatio = time > 0f ? passed / time : 1f;
        if (pingPong)
        {
            tRatio = tRatio % 2f;
            tRatio = tRatio > 1f ? 2f - tRatio : tRatio;
        }
        else if (tRatio > 1f)
        {
            tRatio = 1f;
        }
        if (onUpdate != null)
        {
            onUpdate(LeanTween.Ease(ease, from, to, tRatio));
        }
        return !pingPong && passed >= time;
    }
}

public class LeanTween : MonoBehaviour
{
    private static List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.OnFrame += Advance;
        Engine.OnReset += () => tweens.Clear();
    }

    private static void Advance()
    {
        float tDelta = Time.deltaTime;
        foreach (LTDescr tTween in tweens.ToArray())
        {
            if (tTween.cancelled)
            {
                continue;
            }
            if (tTween.gameObject == null && !ReferenceEquals(tTween.gameObject, null))
            {
                tTween.cancelled = true;
                tweens.Remove(tTween);
                continue;
            }
            if (tTween.Advance(tDelta))
            {
                tTween.cancelled = true;
                tweens.Remove(tTween);
                if (tTween.onComplete != null)
                {
                    tTween.onComplete();
                }
            }
        }
    }

    private static LTDescr Add(GameObject pObject, float pFrom, float pTo, float pTime)
    {
        LTDescr tTween = new LTDescr { gameObject = pObject, from = pFrom, to = pTo, time = pTime };
        tweens.Add(tTween);
        return tTween;
    }

    public static void cancel(GameObject pObject)
    {
        foreach (LTDescr tTween in tweens.ToArray())
        {
            if (ReferenceEquals(tTween.gameObject, pObject))
            {
                tTween.cancelled = true;
                tweens.Remove(tTween);
            }
        }
    }

    public static void cancelAll()
    {
        foreach (LTDescr tTween in tweens)
        {
            tTween.cancelled = true;
        }
        tweens.Clear();
    }

    public static LTDescr value(GameObject pObject, Action<float> pOnUpdate, float pFrom, float pTo, float pTime)
    {
        LTDescr tTween = Add(pObject, pFrom, pTo, pTime);
        tTween.onUpdate = pOnUpdate;
        return tTween;
    }

    public static LTDescr delayedCall(float pDelay, Action pCallback)
    {
        return delayedCall(null, pDelay, pCallback);
    }

    public static LTDescr delayedCall(GameObject pObject, float pDelay, Action pCallback)
    {
        LTDescr tTween = Add(pObject, 0f, 1f, pDelay);
        tTween.onComplete = pCallback;
        return tTween;
    }

    public static LTDescr moveY(RectTransform pRect, float pTo, float pTime)
    {
        LTDescr tTween = Add(pRect.gameObject, 0f, pTo, pTime);
        tTween.onStart = () => tTween.from = pRect.anchoredPosition.y;
        tTween.onUpdate = (float pValue) => pRect.anchoredPosition = new Vector2(pRect.anchoredPosition.x, pValue);
        return tTween;
    }

    public static LTDescr moveLocalX(GameObject pObject, float pTo, float pTime)
    {
        Transform tTransform = pObject.transform;
        LTDescr tTween = Add(pObject, 0f, pTo, pTime);
        tTween.onStart = () => tTween.from = tTransform.localPosition.x;
        tTween.onUpdate = (float pValue) => tTransform.localPosition = new Vector3(pValue, tTransform.localPosition.y, tTransform.localPosition.z);
        return tTween;
    }

    public static LTDescr rotateAroundLocal(GameObject pObject, Vector3 pAxis, float pAdd, float pTime)
    {
        Transform tTransform = pObject.transform;
        Vector3 tStart = Vector3.zero;
        LTDescr tTween = Add(pObject, 0f, pAdd, pTime);
        tTween.onStart = () => tStart = tTransform.localEulerAngles;
        tTween.onUpdate = (float pValue) => tTransform.localEulerAngles = tStart + pAxis * pValue;
        return tTween;
    }

    internal static float Ease(LeanTweenType pEase, float pStart, float pEnd, float pVal)
    {
        switch (pEase)
        {
            case LeanTweenType.easeInSine:
                return easeInSine(pStart, pEnd, pVal);
            case LeanTweenType.easeOutSine:
                return easeOutSine(pStart, pEnd, pVal);
            case LeanTweenType.easeInOutSine:
                return easeInOutSine(pStart, pEnd, pVal);
            default:
                return pStart + (pEnd - pStart) * pVal;
        }
    }

    public static float easeInSine(float pStart, float pEnd, float pVal)
    {
        pEnd -= pStart;
        return -pEnd * (float)Math.Cos(pVal * (Math.PI / 2)) + pEnd + pStart;
    }

    public static float easeOutSine(float pStart, float pEnd, float pVal)
    {
        pEnd -= pStart;
        return pEnd * (float)Math.Sin(pVal * (Math.PI / 2)) + pStart;
    }

    public static float easeInOutSine(float pStart, float pEnd, float pVal)
    {
        pEnd -= pStart;
        return -pEnd / 2f * ((float)Math.Cos(Math.PI * pVal) - 1f) + pStart;
    }
}
