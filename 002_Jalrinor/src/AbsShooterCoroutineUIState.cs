using System.Collections;
using Jalrinor.Cs;
using Jalrinor.Tasks;
using Jalrinor.UI;

/// <summary>
/// The game's coroutine state: going back to a state (Suppress) shows it as going to it (Usurp) does,
/// and it switches states and submits tasks as the game's tasks and UI handlers do.
/// </summary>
public abstract class AbsShooterCoroutineUIState : AbsCoroutineUIState
{
    public override IEnumerator Suppress(AbsUIState state, params object[] messages)
    {
        return this.Usurp(state, messages);
    }

    public override IEnumerator Suppressed(AbsUIState state, params object[] messages)
    {
        return this.Usurped(state, messages);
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
