/*
 * Runs tasks in chains: Submit links an array through Last and Next and starts the first, and a
 * task that no registered handler takes runs itself with OnTaskFinish, which starts its Next, so
 * the chain advances one finish at a time. Handlers registered here get first chance at every
 * task.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;

namespace Jalrinor.Tasks {
    public class TaskManager : Singleton<TaskManager> {
        private List<ITaskHandler> taskHandlers = new List<ITaskHandler>();

        /// <summary>
        /// Duplicate registrations are ignored.
        /// </summary>
        public void Register(ITaskHandler taskHandler) {
            if (!taskHandlers.Contains(taskHandler)) {
                taskHandlers.Add(taskHandler);
            }
        }

        public void Unregister(ITaskHandler taskHandler) {
            if (taskHandlers.Contains(taskHandler)) {
                taskHandlers.Remove(taskHandler);
            }
        }

        public void Submit(params ITask[] tasks) {
            if (tasks != null) {
                for (var i = 0; i < tasks.Length; i++) {
                    ITask task = tasks[i];

                    if (task != null && i > 0) {
                        task.Last = tasks[i - 1];
                    }

                    if (task != null && i < tasks.Length - 1) {
                        task.Next = tasks[i + 1];
                    }
                }

                if (tasks.Length > 0) {
                    Proccess(tasks[0]);
                }
            }
        }

        public void Submit(ITask task) {
            this.Proccess(task);
        }

        public void Proccess(ITask task) {
            if (task != null) {
                var processed = false;
                // Every handler is asked, even after one returns true; if any accepts, the task is
                // not run here and OnTaskFinish is never called, so the chain stops unless the
                // handler continues it.
                for (var i = 0; i < taskHandlers.Count; i++) {
                    if (taskHandlers[i].Handle(task)) {
                        processed = true;
                    }
                }

                if (!processed) {
                    task.Proccess(null, OnTaskFinish);
                }
            }
        }

        /// <summary>
        /// Same handler check, but the given callback replaces chaining, so Next is not started
        /// here.
        /// </summary>
        public void Proccess(ITask task, Action<ITask> onFinish) {
            if (task != null) {
                var processed = false;
                for (var i = 0; i < taskHandlers.Count; i++) {
                    if (taskHandlers[i].Handle(task)) {
                        processed = true;
                    }
                }

                if (!processed) {
                    task.Proccess(null, onFinish);
                }
            }
        }

        /// <summary>
        /// A null Next ends the chain, since Proccess ignores null.
        /// </summary>
        private void OnTaskFinish(ITask theTask) {
            Proccess(theTask.Next);
        }

        public void Test(params ITask[] tasks) {
        }
    }
}
