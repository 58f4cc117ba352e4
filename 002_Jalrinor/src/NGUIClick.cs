using UnityEngine;
using Jalrinor.UI;

/// <summary>
/// The game's button: NGUI's click goes to its onClick listeners with the object it carries,
/// then, as a UIEvent, to the UIActionHandler; its presses go to UIActionHandler.HandlePressed.
/// </summary>
public class NGUIClick : UIEvent
{
    public delegate void OnClick(GameObject go, object obj);
    public event OnClick onClick;

    public object obj;

    void Awake()
    {
        UIEventListener listener = UIEventListener.Get(gameObject);
        listener.onClick += OnClicked;
        listener.onPress += OnPressed;
    }

    public void ClearListener()
    {
        onClick = null;
    }

    private void OnClicked(GameObject go)
    {
        if (onClick != null)
        {
            onClick(gameObject, obj);
        }
        DoAction();
    }

    private void OnPressed(GameObject go, bool pressed)
    {
        UIActionHandler.Instance.HandlePressed(gameObject, pressed);
    }
}
