using Jalrinor.Cs;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Base of the singleton scripts whose work is finished by a BgTimer item (they register for BgTimer.BgTimerItem events).
    /// </summary>
    public abstract class AbsBgTimerTask<T> : SingletonScript<T> where T : AbsBgTimerTask<T> {
        public virtual void Start() {
        }
    }
}
