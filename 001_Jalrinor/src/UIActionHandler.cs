/*
 * Dispatcher for UI actions. UIEvent components call HandleAction, which first lets onHandleAction
 * subscribers claim the action; otherwise it opens a scene or shows or hides a pooled object named
 * by actionValue. Instance finds or creates the "_UI" object and gets the handler from it, and
 * Awake also registers itself.
 */
using UnityEngine;
using Jalrinor.GameObjects;
using Jalrinor.Components;
using Jalrinor.UI;

public class UIActionHandler : MonoBehaviour
{
    private static UIActionHandler sUIActionHandler;

    public delegate bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent);
    public event OnHandleAction onHandleAction;

    public delegate void OnPressed(GameObject go, bool pressed);
    public event OnPressed onPressed;

    public static UIActionHandler Instance
    {
        get
        {
            if (sUIActionHandler == null)
            {
                // Same name as UIUtils.UI.
                GameObject go = GameObjectHelper.FindOrNew("_UI");
                sUIActionHandler = ComponentHelper.Get<UIActionHandler>(go);
            }

            return sUIActionHandler;
        }
    }

    void Awake()
    {
        sUIActionHandler = this;
    }

    /// <summary>
    /// Only relays to onPressed subscribers, if any.
    /// </summary>
    public void HandlePressed(GameObject go, bool pressed)
    {
        if(onPressed != null)
        {
            onPressed(go, pressed);
        }
    }

    public void HandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
    {
        GameObjectPool pool = GameObjectPool.Instance;
        bool actionHandled = false;

        if(onHandleAction != null)
        {
            // With several subscribers, a multicast delegate call returns only the last
            // subscriber's result, so that one alone decides whether the default handling is
            // skipped.
            actionHandled = onHandleAction(uiAction, actionValue, uiEvent);
        }

        if(!actionHandled)
        {
            // Panels and popups are handled the same way: the pooled object named by actionValue
            // is activated or deactivated with its children.
            switch (uiAction)
            {
                case UIAction.OpenScene:
                    Jalrinor.Scenes.SceneManager.Instance.LoadLevelAsync(actionValue, this);
                    break;
                case UIAction.ShowPanel:
                    pool.Find(actionValue).SetActiveRecursively(true);
                    break;
                case UIAction.HidePanel:
                    pool.Find(actionValue).SetActiveRecursively(false);
                    break;
                case UIAction.ShowPopup:
                    pool.Find(actionValue).SetActiveRecursively(true);
                    break;
                case UIAction.HidePopup:
                    pool.Find(actionValue).SetActiveRecursively(false);
                    break;
            }
        }
    }
}
