/*
 * Keeps a UI element over a world object, both on enable and in LateUpdate, including in the
 * editor. It projects the object's position plus offset through the main camera and turns the
 * viewport point into coordinates centred on the canvas. With screenClamp set, the element's whole
 * rect is kept inside the canvas bounds.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIElementAnchor : MonoBehaviour
{
    public GameObject GameAnchorObject;
    public Vector3 offset;
    public bool screenClamp;
    Canvas canvas;

    void OnEnable()
    {
        if (GameAnchorObject!=null) AdjustToAnchor();
    }

    void LateUpdate()
    {
        if (GameAnchorObject != null) AdjustToAnchor();
    }

    public void AdjustToAnchor()
    {
        RectTransform rect = GetComponent<RectTransform>();

        RectTransform canvasRect;
        if(canvas == null)
        {
            canvasRect = Singleton<GuiManager>.Instance.canvas.GetComponent<RectTransform>();
        }
        else
        {
            canvasRect = canvas.GetComponent<RectTransform>();
        }

        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(GameAnchorObject.transform.position + offset);

        // A point behind the camera has negative z, and flipping it keeps the element from
        // tracking a mirrored projection.
        if (viewportPosition.z < 0f)
        {
            viewportPosition *= -1f;
        }

        // Viewport 0 to 1 maps to canvas-centred units: on a 1080-wide canvas, x = 0.75 gives 810
        // - 540 = 270.
        Vector2 WorldObject_ScreenPosition = new Vector2(

       ((viewportPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)),

       ((viewportPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)));

        if(screenClamp)
        {
            WorldObject_ScreenPosition.x = Mathf.Clamp(WorldObject_ScreenPosition.x, (-canvasRect.sizeDelta.x / 2) + (rect.sizeDelta.x / 2), (canvasRect.sizeDelta.x / 2) - (rect.sizeDelta.x / 2));
            WorldObject_ScreenPosition.y = Mathf.Clamp(WorldObject_ScreenPosition.y, (-canvasRect.sizeDelta.y / 2) + (rect.sizeDelta.y / 2), (canvasRect.sizeDelta.y / 2) - (rect.sizeDelta.y / 2));
        }

        //now you can set the position of the ui element

        rect.localPosition = WorldObject_ScreenPosition;
    }
}
