using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour beyond its Singleton base. Start and Update are empty.
/// </summary>
public class ButtonOpenMall : Singleton<ButtonOpenMall>
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
