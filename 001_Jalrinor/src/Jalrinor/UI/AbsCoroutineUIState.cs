/*
 * UI state whose transitions can span several frames. Each public transition starts a wrapper
 * coroutine on the Handler singleton. The wrapper runs onStart, marks the state unavailable, steps
 * through the subclass's IEnumerator, then marks the state available and runs onFinish. Unity runs
 * a coroutine synchronously up to its first yield, so IsAvailable is already false when the public
 * method returns, and AbsUIManager refuses further switches until the body ends.
 */
using UnityEngine;
using System.Collections;

namespace Jalrinor.UI
{
    public abstract class AbsCoroutineUIState : AbsUIState
    {
        public override void Usurp(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            Cs.SingletonScript<Handler>.Instance.StartCoroutine(this.UsurpC(state, onStart, onFinish, messages));
        }

        protected virtual IEnumerator UsurpC(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            // LastState is recorded only if the incoming state does not already point back here.
            // Example: A to B gives B.LastState=A; going back from B into A leaves A's LastState
            // alone because B.LastState is A.
            if (state != null && state.LastState != this) this.LastState = state;
            this.IsAvailable = false;
            // The inner enumerator is stepped by hand and each Current is yielded outward, so
            // waits the subclass yields are honoured by Unity.
            IEnumerator coroutine = this.Usurp(state, messages);
            while (coroutine.MoveNext()) yield return coroutine.Current;
            this.IsAvailable = true;
            if (onFinish != null) onFinish();
        }
        
        public override void Usurped(AbsUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            Cs.SingletonScript<Handler>.Instance.StartCoroutine(this.UsurpedC(nextState, onStart, onFinish, messages));
        }

        /// <summary>
        /// Leaving a state does not touch its LastState.
        /// </summary>
        protected virtual IEnumerator UsurpedC(AbsUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            this.IsAvailable = false;
            IEnumerator coroutine = this.Usurped(nextState, messages);
            while (coroutine.MoveNext()) yield return coroutine.Current;
            this.IsAvailable = true;
            if (onFinish != null) onFinish();
        }

        public override void Suppress(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            Cs.SingletonScript<Handler>.Instance.StartCoroutine(this.SuppressC(state, onStart, onFinish, messages));
        }
        
        protected virtual IEnumerator SuppressC(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            // Same back-link rule as UsurpC, applied when this state is returned to.
            if (state != null && state.LastState != this) this.LastState = state;
            this.IsAvailable = false;
            IEnumerator coroutine = this.Suppress(state, messages);
            while (coroutine.MoveNext()) yield return coroutine.Current;
            this.IsAvailable = true;
            if (onFinish != null) onFinish();
        }

        public override void Suppressed(AbsUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            Cs.SingletonScript<Handler>.Instance.StartCoroutine(this.SuppressedC(nextState, onStart, onFinish, messages));
        }

        protected virtual IEnumerator SuppressedC(AbsUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            this.IsAvailable = false;
            IEnumerator coroutine = this.Suppressed(nextState, messages);
            while (coroutine.MoveNext()) yield return coroutine.Current;
            this.IsAvailable = true;
            if (onFinish != null) onFinish();
        }

        /// <summary>
        /// Subclass transition bodies; the wrappers above bracket them with the availability flag
        /// and callbacks.
        /// </summary>
        public abstract IEnumerator Usurp(AbsUIState state, params object[] messages);
        public abstract IEnumerator Usurped(AbsUIState state, params object[] messages);
        public abstract IEnumerator Suppress(AbsUIState state, params object[] messages);
        public abstract IEnumerator Suppressed(AbsUIState state, params object[] messages);
    }
}
