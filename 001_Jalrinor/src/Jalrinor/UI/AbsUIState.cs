/*
 * Base for a state driven by AbsUIManager. It holds the state the user came from (LastState),
 * which Last() returns to, and a busy flag (IsAvailable) the manager checks before any switch.
 * Subclasses supply the key and the four transitions, each taking the other state plus start and
 * finish callbacks.
 */
using UnityEngine;

namespace Jalrinor.UI
{
    public abstract class AbsUIState
    {
        protected AbsUIState lastState = null;
        /// <summary>
        /// True by default, so a fresh state can be entered.
        /// </summary>
        protected bool isAvailable = true;

        public virtual AbsUIState LastState
        {
            get { return this.lastState; }
            set {
                this.lastState = value;
            }
        }

        public virtual bool IsAvailable
        {
            get { return this.isAvailable; }
            set { this.isAvailable = value; }
        }

        public abstract string Key();
        public abstract void Usurp(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages);
        public abstract void Usurped(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages);
        public abstract void Suppress(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages);
        public abstract void Suppressed(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages);
    }
}
