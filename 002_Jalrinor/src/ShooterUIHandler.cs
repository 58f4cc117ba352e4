using Jalrinor.Cs;
using Jalrinor.Tasks;
using Jalrinor.UI;
using UnityEngine;

/// <summary>
/// The base of the game's button handlers: hears UIActionHandler's actions, switches UI states and submits tasks.
/// </summary>
public class ShooterUIHandler : MonoBehaviour
{
    public virtual void Awake()
    {
        UIActionHandler.Instance.onHandleAction += this.OnHandleAction;
    }

    public virtual bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
    {
        return false;
    }

    public virtual void Submit(ITask task)
    {
        Singleton<TaskManager>.Instance.Submit(task);
    }

    public virtual void ChangeState(string name, params object[] messages)
    {
        SingletonScript<ShooterUIManager>.Instance.Next(name, messages);
    }

    public virtual void BackState()
    {
        SingletonScript<ShooterUIManager>.Instance.Last();
    }
}
