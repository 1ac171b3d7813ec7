// Stand-in for TextMesh Pro (TMPro): TMP_Text, TextMeshPro, TextMeshProUGUI (does the real work of keeping text
// and colour; drawing is plain).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class TextMeshPro : TMP_Text
    {
        [SerializeField] private int m_SortingOrder;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
