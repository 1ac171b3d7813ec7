// The game's own tutorial arrow: points at a button; the button's next click also calls back once.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Arrow for one button: Init must run before the click. The button's first click or a call to
/// Remove unhooks the arrow and destroys its GameObject.
/// </summary>
public class ArrowButton : MonoBehaviour
{
    public UIElementAnchor anchor;

    private Button _button;
    private UnityAction _callBack;
    private UnityAction _listener;

    public void Init(Button pButton, UnityAction pCallBack)
    {
        _button = pButton;
        _callBack = pCallBack;
        // The delegate is stored so that RemoveListener gets the same instance AddListener got.
        _listener = OnButtonClick;
        _button.onClick.AddListener(_listener);
    }

    private void OnButtonClick()
    {
        // Remove clears _callBack, so it is copied first; the listener is already gone when the
        // callback runs, so the callback fires at most once.
        UnityAction tCallBack = _callBack;
        Remove();

        if (tCallBack != null)
        {
            tCallBack();
        }
    }

    public void SetArrowActive(bool pActive)
    {
        gameObject.SetActive(pActive);
    }

    public void Remove()
    {
        if (_button != null && _listener != null)
        {
            _button.onClick.RemoveListener(_listener);
        }
        _listener = null;
        _callBack = null;
        Destroy(gameObject);
    }
}
