using UnityEngine;
using TMPro;

/// <summary>
/// Holds the repeat-count label that ComboItem sets, for example "2x".
/// </summary>
public class MultipleItem : MonoBehaviour
{
    public TextMeshProUGUI multipleText;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
