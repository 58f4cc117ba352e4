/*
 * Base for one-shot tasks that hold the shared GameObjectPool and offer shortcuts that forward
 * task submission and UI state changes to their singleton managers.
 */
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;
using Jalrinor.Tasks;

public abstract class AbsShooterNormalTask : AbsNormalTask {

    public GameObjectPool goPool = null;

    public AbsShooterNormalTask() {
        goPool = GameObjectPool.Instance;
    }

    public virtual void Submit(ITask task) {
        Jalrinor.Cs.Singleton<TaskManager>.Instance.Submit(task);
    }

    /// <summary>
    /// Sends the state name and messages to ShooterUIManager.Next; BackState returns through Last.
    /// </summary>
    public virtual void ChangeState(string name, params object[] messages) {
        SingletonScript<ShooterUIManager>.Instance.Next(name, messages: messages);
    }

    public virtual void BackState() {
        SingletonScript<ShooterUIManager>.Instance.Last();
    }
}
