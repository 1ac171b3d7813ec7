/*
 * Pulses the transparency of whichever Image, SpriteRenderer and TextMeshProUGUI sit on its
 * object, following FloorManager.GlobalPulse while enabled. A pulse value from 0 to 1 is mapped
 * into the range minValue to 1.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

public class HighlightPulse : MonoBehaviour
{
    private Image image;
    private SpriteRenderer sprite;
    private TextMeshProUGUI text;
    public float minValue = 0.2f;
    private float addValue = 0.8f;

    private void Awake()
    {
        image = gameObject.GetComponent<Image>();
        sprite = gameObject.GetComponent<SpriteRenderer>();
        text = gameObject.GetComponent<TextMeshProUGUI>();
        // Computed once here, so a minValue changed later isn't reflected in addValue.
        addValue = 1.0f - minValue;
    }

    private void OnEnable()
    {
        FloorManager.GlobalPulse+=SetAlpha;
    }

    private void OnDisable()
    {
        FloorManager.GlobalPulse-=SetAlpha;
    }

    /// <summary>
    /// Example with minValue 0.2: addValue is 0.8, a pulse of 0.5 gives 0.5 × 0.8 + 0.2 = 0.6, and
    /// pulses 0 and 1 give 0.2 and 1. Absent components are skipped.
    /// </summary>
    private void SetAlpha(float pAlpha)
    {
        if (image != null)
        {
            Color color = image.color;
            color.a = pAlpha;
            color.a *= addValue;
            color.a += minValue;
            image.color = color;
        }

        if (sprite != null)
        {
            Color color = sprite.color;
            color.a = pAlpha;
            color.a *= addValue;
            color.a += minValue;
            sprite.color = color;
        }

        if (text != null)
        {
            Color color = text.color;
            color.a = pAlpha;
            color.a *= addValue;
            color.a += minValue;
            text.color = color;
        }
    }
}
