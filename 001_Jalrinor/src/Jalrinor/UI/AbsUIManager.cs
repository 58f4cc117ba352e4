/*
 * Singleton manager that holds keyed UI states and switches between them. Next moves forward with
 * Usurped on the outgoing state and Usurp on the incoming one. Last moves back with Suppressed and
 * Suppress. Both refuse while either state is busy, and isParallel chooses whether the exit and
 * entry start together or the entry waits for the exit's onFinish. The Escape key calls Last() to
 * return to the current state's LastState.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalrinor.UI
{
    public abstract class AbsUIManager<T> : Jalrinor.Cs.SingletonScript<T> where T : AbsUIManager<T>
    {
        /// <summary>
        /// Always updated together with currentState, from the new state's Key().
        /// </summary>
        public string currentStateName = null;
        public AbsUIState currentState = null;
        public Dictionary<string, AbsUIState> uiStates = null;

        public abstract void Init();

        /// <summary>
        /// Init runs after base.Awake and must fill uiStates, because Get, Next and Last all read
        /// it.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            this.Init();
        }

        public virtual void Update()
        {
            // GetKeyUp is true only on the frame the key is released, so one press goes back one
            // step.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                this.Last();
            }
        }

        /// <summary>
        /// Null for an unknown key.
        /// </summary>
        public virtual AbsUIState Get(string key)
        {
            AbsUIState uiState = null;
            this.uiStates.TryGetValue(key, out uiState);
            return uiState;
        }
        
        /// <summary>
        /// An unknown key is ignored; a known one switches in parallel with no callbacks.
        /// </summary>
        public virtual void Next(string key, params object[] messages)
        {
            AbsUIState uiState = null;
            if (this.uiStates.TryGetValue(key, out uiState))
            {
                this.Next(uiState, null, null, null, null, true, messages);
            }
        }

        public virtual void Next(string key, System.Action onLastStart, System.Action onLastFinish, System.Action onStart, System.Action onFinish, bool isParallel, params object[] messages)
        {
            AbsUIState uiState = null;
            if (this.uiStates.TryGetValue(key, out uiState))
            {
                this.Next(uiState, onLastStart, onLastFinish, onStart, onFinish, isParallel, messages);
            }
        }

        public virtual void Next(AbsUIState uiState, System.Action onLastStart = null, System.Action onLastFinish = null, System.Action onStart = null, System.Action onFinish = null, bool isParallel = true, params object[] messages)
        {
            // A request is dropped, not queued, if it targets the current state or if either state
            // is busy.
            if (this.currentState == uiState) return;
            if (this.currentState != null && this.currentState.IsAvailable == false) return;
            if (uiState == null || uiState.IsAvailable == false) return;

            // Sequential: the swap happens inside the onFinish passed to the outgoing state. With
            // AbsNormalUIState that runs before Usurped returns; with a coroutine state it runs
            // when the exit ends.
            if (isParallel == false)
            {
                if (this.currentState != null)
                {
                    this.currentState.Usurped(uiState, onLastStart, () =>
                    {
                        if (onLastFinish != null) onLastFinish();
                        if (uiState != null)
                        {
                            // Read when the callback runs; meanwhile other switches are refused
                            // because the outgoing state is unavailable.
                            AbsUIState lastState = this.currentState;
                            this.currentStateName = uiState.Key();
                            this.currentState = uiState;
                            uiState.Usurp(lastState, onStart, onFinish, messages);
                        }
                    }, messages);
                }
                else if (uiState != null)
                {
                    // No current state, so the first state enters with no predecessor.
                    AbsUIState lastState = null;
                    this.currentStateName = uiState.Key();
                    this.currentState = uiState;
                    uiState.Usurp(lastState, onStart, onFinish, messages);
                }
            }
            else
            {
                // Parallel: exit and entry start in the same call, so coroutine states animate at
                // once.
                if (this.currentState != null)
                {
                    this.currentState.Usurped(uiState, onLastStart, onLastFinish, messages);
                }
                if (uiState != null)
                {
                    // Captured before currentState is overwritten so the entering state can record
                    // it. Example: current A, Next("B") gives B.LastState=A; Escape then calls
                    // Last(A), which runs B.Suppressed and A.Suppress.
                    AbsUIState lastState = this.currentState;
                    this.currentStateName = uiState.Key();
                    this.currentState = uiState;
                    uiState.Usurp(lastState, onStart, onFinish, messages);
                }
            }
        }
        
        /// <summary>
        /// Does nothing when there is no current state or it has no LastState.
        /// </summary>
        public virtual void Last(params object[] messages)
        {
            if (this.currentState != null && this.currentState.LastState != null)
            {                
                this.Last(this.currentState.LastState, null, null, null, null, true, messages);
            }
        }
        
        public virtual void Last(string key, params object[] messages)
        {
            AbsUIState uiState = null;
            if (this.uiStates.TryGetValue(key, out uiState))
            {
                this.Last(uiState, null, null, null, null, true, messages);
            }
        }

        public virtual void Last(string key, System.Action onLastStart, System.Action onLastFinish, System.Action onStart, System.Action onFinish, bool isParallel, params object[] messages)
        {
            AbsUIState uiState = null;
            if (this.uiStates.TryGetValue(key, out uiState))
            {
                this.Last(uiState, onLastStart, onLastFinish, onStart, onFinish, isParallel, messages);
            }
        }

        /// <summary>
        /// Mirror of Next using Suppressed and Suppress, with the same guards and isParallel
        /// handling.
        /// </summary>
        public virtual void Last(AbsUIState uiState, System.Action onLastStart = null, System.Action onLastFinish = null, System.Action onStart = null, System.Action onFinish = null, bool isParallel = true, params object[] messages)
        {
            if (this.currentState == uiState) return;
            if (this.currentState != null && this.currentState.IsAvailable == false) return;
            if (uiState == null || uiState.IsAvailable == false) return;

            if (isParallel == false)
            {
                if (this.currentState != null)
                {
                    // The return to uiState waits until the current state's Suppressed calls this
                    // onFinish.
                    this.currentState.Suppressed(uiState, onLastStart, () =>
                    {
                        if (onLastFinish != null) onLastFinish();
                        if (uiState != null)
                        {
                            AbsUIState lastState = this.currentState;
                            this.currentStateName = uiState.Key();
                            this.currentState = uiState;
                            uiState.Suppress(lastState, onStart, onFinish, messages);
                        }
                    }, messages);
                }
                else if (uiState != null)
                {
                    AbsUIState lastState = null;
                    this.currentStateName = uiState.Key();
                    this.currentState = uiState;
                    uiState.Suppress(lastState, onStart, onFinish, messages);
                }
            }
            else
            {
                if (this.currentState != null)
                {
                    // Parallel back-step: the leaving state's Suppressed and the target's Suppress
                    // start in the same call.
                    this.currentState.Suppressed(uiState, onLastStart, onLastFinish, messages);
                }
                if (uiState != null)
                {
                    AbsUIState lastState = this.currentState;
                    this.currentStateName = uiState.Key();
                    this.currentState = uiState;
                    uiState.Suppress(lastState, onStart, onFinish, messages);
                }
            }
        }
    }
}
