/*
 * Small mall-select pop-up. Each frame it follows its anchor and then pushes its RectTransform
 * back inside refRect. Because of ExecuteInEditMode this also runs in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[ExecuteInEditMode]
public class MiniPopUpMallSelect : MonoBehaviour
{
    public GameObject anchor;

    public TextMeshProUGUI headline;
    public TextMeshProUGUI numbers;
    public TextMeshProUGUI lockedButtonText;
    public TextMeshProUGUI buyButtonText;
    public TextMeshProUGUI lockedText;
    public GameObject buttonSelect;

    public GameObject topLeft;
    public GameObject bottomRight;

    private Vector3 offset;
    public RectTransform refRect;

    public GameObject lockedContainer;
    public GameObject unlockedContainer;
    public GameObject buyContainer;
    public GameObject comingSoon;

    public bool available = true;

    public void Update()
    {
        if(anchor != null)
        {
            transform.position = anchor.transform.position;
            ClampToWindow();
        }
    }

    void ClampToWindow()
    {
        Vector3 pos = GetComponent<RectTransform>().localPosition;

        // These give the allowed range of localPosition, so that this rect's edges stay within
        // refRect's edges. For example, a refRect from (-500,-300) to (500,300) and a rect from
        // (-100,-50) to (100,50) allow x from -400 to 400 and y from -250 to 250.
        Vector3 minPosition = refRect.rect.min - GetComponent<RectTransform>().rect.min;
        Vector3 maxPosition = refRect.rect.max - GetComponent<RectTransform>().rect.max;

        pos.x = Mathf.Clamp(GetComponent<RectTransform>().localPosition.x, minPosition.x, maxPosition.x);
        pos.y = Mathf.Clamp(GetComponent<RectTransform>().localPosition.y, minPosition.y, maxPosition.y);

        // Writes the position only when clamping changed it.
        if (GetComponent<RectTransform>().localPosition != pos)
        {
            GetComponent<RectTransform>().localPosition = pos;
        }
    }
}
