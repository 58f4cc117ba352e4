/*
 * UI state whose transitions complete within the call. Each wrapper runs onStart, clears
 * IsAvailable, runs the subclass's synchronous body, sets IsAvailable back, and runs onFinish.
 * AbsUIManager therefore never finds it unavailable afterwards, and a sequential switch continues
 * inside the same call.
 */
using UnityEngine;

namespace Jalrinor.UI
{
    public abstract class AbsNormalUIState : AbsUIState
    {
        public override void Usurp(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            this.IsAvailable = false;
            // Records where we came from unless that state already points back here, so two states
            // do not link to each other as LastState.
            if (state != null && state.LastState != this) this.LastState = state;
            this.Usurp(state, messages);
            this.IsAvailable = true;
            if (onFinish != null) onFinish();
        }

        public override void Usurped(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            this.IsAvailable = false;
            this.Usurped(state, messages);
            this.IsAvailable = true;
            if (onFinish != null) onFinish();
        }

        /// <summary>
        /// Unlike Usurp here and AbsCoroutineUIState.SuppressC, this leaves LastState unchanged.
        /// </summary>
        public override void Suppress(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            this.IsAvailable = false;
            this.Suppress(state, messages);
            this.IsAvailable = true;
            if (onFinish != null) onFinish();
        }

        public override void Suppressed(AbsUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            this.IsAvailable = false;
            this.Suppressed(state, messages);
            this.IsAvailable = true;
            if (onFinish != null) onFinish();
        }

        public abstract void Usurp(AbsUIState state, params object[] messages);
        public abstract void Usurped(AbsUIState state, params object[] messages);
        public abstract void Suppress(AbsUIState state, params object[] messages);
        public abstract void Suppressed(AbsUIState state, params object[] messages);
    }
}
