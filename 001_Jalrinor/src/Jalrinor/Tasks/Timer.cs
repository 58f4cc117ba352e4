/*
 * GetInstance finds or creates a scene object by name and gets its Timer through
 * ComponentHelper.Get. StartTimer zeroes the count and runs it. Update then adds frame time and,
 * on reaching targetTime, clamps the count, stops and raises TimeOver once. Pause and Stop both
 * only clear isRunning, so Continue resumes either one from the current count. A targetTime of 0
 * fires on the first Update after StartTimer.
 */
using System;
using UnityEngine;
using Jalrinor.Components;
using Jalrinor.GameObjects;

namespace Jalrinor.Tasks {
    /// <summary>
    /// A count-up timer on the object of its name: counts game time while running, and tells TimeOver when it reaches targetTime.
    /// </summary>
    public class Timer : MonoBehaviour {
        public enum TimerEvent {
            TimeOver
        }

        public delegate void OnTimerEvent(TimerEvent timerEvent);
        public event OnTimerEvent onTimerEvent;

        public float targetTime;
        public bool isRunning;

        private float currentTime;

        public float CurrentTime {
            get {
                return currentTime;
            }
        }

        public static Timer GetInstance(string name) {
            return ComponentHelper.Get<Timer>(GameObjectHelper.FindOrNew(name));
        }

        public void StartTimer() {
            currentTime = 0;
            isRunning = true;
        }

        public void Pause() {
            isRunning = false;
        }

        public void Continue() {
            isRunning = true;
        }

        public void Stop() {
            isRunning = false;
        }

        void Update() {
            if (isRunning) {
                // Time.deltaTime is scaled game time, so a time scale of 0 freezes the count.
                currentTime += Time.deltaTime;
                if (currentTime >= targetTime) {
                    // Clamping keeps CurrentTime at the target: with target 2, a count of 1.98
                    // plus 0.05 reads 2, not 2.03.
                    currentTime = targetTime;
                    isRunning = false;
                    if (onTimerEvent != null) {
                        onTimerEvent(TimerEvent.TimeOver);
                    }
                }
            }
        }
    }
}
