/*
 * Base for coroutine tasks that need the shared GameObjectPool, which is captured once when the
 * task is built.
 */
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;
using Jalrinor.Tasks;

public abstract class AbsShooterCoroutineTask : AbsCoroutineTask {

    public GameObjectPool goPool = null;

    public AbsShooterCoroutineTask() {
        goPool = GameObjectPool.Instance;
    }
}
