/*
 * Defines tasks that run through Proccess, calling onStart when they begin and onFinish when done,
 * in synchronous, coroutine and thread-backed forms. Tasks are linked through Last, Next and
 * Parent, and Get uses those links so a task can read values an earlier task or its container
 * stored with Set. SequenceTask hands its children to TaskManager to run one after another,
 * ParallelTask starts them all at once and waits for every finish, WaitTask pauses, and RepeatTask
 * runs one task a set number of times with pauses between.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;

namespace Jalrinor.Tasks {
    public abstract class AbsTask : ITask {

        protected ITask last;
        protected ITask next;
        protected ITask parent;
        protected Dictionary<string, object> dict;

        public virtual ITask Last {
            get {
                return last;
            }
            set {
                last = value;
            }
        }
        public virtual ITask Next {
            get {
                return next;
            }
            set {
                next = value;
            }
        }
        public virtual ITask Parent {
            get {
                return parent;
            }
            set {
                parent = value;
            }
        }

        /// <summary>
        /// Looks in this task's own values first, then follows Last, and only consults Parent when
        /// there is no Last. In SequenceTask(a, b, c), c.Get("k") tries c, then b, then a, then the
        /// sequence, and returns default(T) if none has the key. A stored value of another type
        /// makes the cast throw.
        /// </summary>
        public T Get<T>(string key) {
            object value = default(T);
            if (dict != null && dict.TryGetValue(key, out value)) {
                return (T)value;
            }
            if (Last != null) {
                return Last.Get<T>(key);
            }
            if (Parent != null) {
                return Parent.Get<T>(key);
            }
            return default(T);
        }

        /// <summary>
        /// Creates the dictionary on first write; a later Set with the same key overwrites.
        /// </summary>
        public void Set<T>(string key, T value) {
            if (dict == null) {
                dict = new Dictionary<string, object>();
            }
            dict[key] = value;
        }

        public abstract void Proccess(Action<ITask> onStart, Action<ITask> onFinish);
    }

    public abstract class AbsNormalTask : AbsTask {
        /// <summary>
        /// Runs entirely on the caller's thread: onStart, the work, then onFinish, all before
        /// returning.
        /// </summary>
        public override void Proccess(Action<ITask> onStart, Action<ITask> onFinish) {
            if (onStart != null) {
                onStart(this);
            }

            OnProccess();


            if (onFinish != null) {
                onFinish(this);
            }
        }

        public abstract void OnProccess();
    }

    public abstract class AbsCoroutineTask : AbsTask {
        public bool IsLoop = false;

        public override void Proccess(Action<ITask> onStart, Action<ITask> onFinish) {
            // Returns at once; the work runs as a coroutine on Handler.Instance.
            Handler.Instance.StartCoroutine(ProccessC(onStart, onFinish));
        }

        public virtual IEnumerator ProccessC(Action<ITask> onStart, Action<ITask> onFinish) {
            if (onStart != null) {
                onStart(this);
            }

            // Steps the task's enumerator by hand and yields each value, so waits inside
            // OnProccess apply here; IsLoop is checked after every pass, and while it stays true
            // onFinish is never called.
            do {
                IEnumerator coroutine = OnProccess();
                while (coroutine.MoveNext()) {
                    yield return coroutine.Current;
                }
            } while (IsLoop);

            if (onFinish != null) {
                onFinish(this);
            }
        }

        public abstract IEnumerator OnProccess();
    }

    public abstract class AbsThreadTask<TResult> : AbsTask {

        /// <summary>
        /// onStart runs on the caller; OnProccess is handed to ThreadHandler.Instance and its
        /// result is discarded, serving only to signal onFinish.
        /// </summary>
        public override void Proccess(Action<ITask> onStart, Action<ITask> onFinish) {
            if (onStart != null) {
                onStart(this);
            }

            ThreadHandler.Instance.Run<TResult>(OnProccess, (TResult result) => {
                if (onFinish != null) {
                    onFinish(this);
                }
            });
        }

        public abstract TResult OnProccess();
    }

    public class SequenceTask : AbsTask {
        public ITask[] tasks;
        public FinishTask finishTask;

        /// <summary>
        /// Links children as a chain and makes this sequence their Parent, so a child's Get can
        /// reach values set on the sequence.
        /// </summary>
        public SequenceTask(params ITask[] tasks) {
            this.tasks = tasks;
            finishTask = new FinishTask(this);

            for (var i = 0; i < tasks.Length; i++) {
                var task = tasks[i];
                task.Parent = this;

                if (task != null && i > 0) {
                    task.Last = tasks[i - 1];
                }

                if (task != null && i < tasks.Length - 1) {
                    task.Next = tasks[i + 1];
                }
            }
        }

        public override void Proccess(Action<ITask> onStart, Action<ITask> onFinish) {
            if (onStart != null) {
                onStart(this);
            }

            // Appends finishTask after the last child before submitting, so when TaskManager's
            // chaining reaches it, this sequence's onFinish is called with the sequence, not the
            // helper. An empty sequence finishes at once.
            if (tasks != null && tasks.Length > 0) {
                tasks[tasks.Length - 1].Next = finishTask;
                finishTask.Last = tasks[tasks.Length - 1];

                finishTask.onFinish = onFinish;
                TaskManager.Instance.Submit(this.tasks);
            } else {
                if (onFinish != null) {
                    onFinish(this);
                }
            }
        }

        public class FinishTask : AbsNormalTask {
            public SequenceTask sequenceTask;
            public Action<ITask> onFinish;

            public FinishTask(SequenceTask sequenceTask) {
                this.sequenceTask = sequenceTask;
            }

            public override void OnProccess() {
                if (onFinish != null) {
                    onFinish(sequenceTask);
                }
            }
        }
    }

    public class ParallelTask : AbsCoroutineTask {
        public ITask[] tasks;

        public ParallelTask(params ITask[] tasks) {
            this.tasks = tasks;

            // Links are set for Get lookups only; the children are not run in order.
            for (var i = 0; i < tasks.Length; i++) {
                var task = tasks[i];
                task.Parent = this;

                if (task != null && i > 0) {
                    task.Last = tasks[i - 1];
                }

                if (task != null && i < tasks.Length - 1) {
                    task.Next = tasks[i + 1];
                }
            }
        }

        /// <summary>
        /// Starts every child directly, not through TaskManager, and counts finishes; children that
        /// finish synchronously are counted before the wait loop, which then checks once per frame.
        /// </summary>
        public override IEnumerator OnProccess() {
            int finished = 0;
            for (var i = 0; i < this.tasks.Length; i++) {
                ITask task = this.tasks[i];
                task.Proccess(
                    (ITask t) => {

                    },
                    (ITask t) => {
                        finished++;
                    }
                );
            }

            while (finished < this.tasks.Length) {
                yield return null;
            }
        }
    }

    public class WaitTask : AbsCoroutineTask {

        public float time;

        public WaitTask(float time) {
            this.time = time;
        }

        public override IEnumerator OnProccess() {
            // WaitForSeconds uses scaled time, so a time scale of zero holds this wait.
            yield return new WaitForSeconds(time);
        }
    }

    public class RepeatTask : AbsTask {
        public ITask task;
        public float interval;
        public float startInterval;
        public int totalCount;
        public int count;

        public RepeatTask(ITask task, float interval, int totalCount, float startInterval) {
            this.task = task;
            this.task.Parent = this;
            this.interval = interval;
            this.totalCount = totalCount;
            this.startInterval = startInterval;
        }

        /// <summary>
        /// Waits startInterval, then each round waits interval before running the task again. With
        /// startInterval 1, interval 2 and totalCount 3, the first run starts at 3 seconds, each
        /// next run 2 seconds after the previous run finishes, and onFinish fires 2 seconds after
        /// the third finishes.
        /// </summary>
        public override void Proccess(Action<ITask> onStart, Action<ITask> onFinish) {
            Handler.Instance.StartCoroutine(ProccessC(onStart, onFinish));
        }

        public IEnumerator ProccessC(Action<ITask> onStart, Action<ITask> onFinish) {
            if (onStart != null) {
                onStart(this);
            }

            yield return new WaitForSeconds(this.startInterval);
            Handler.Instance.StartCoroutine(InnerProccess(task, onFinish));
        }

        private IEnumerator InnerProccess(ITask task, Action<ITask> onFinish) {
            yield return new WaitForSeconds(this.interval);
            // count is never reset, so processing the same RepeatTask again only waits and then
            // finishes. The next round is started from the task's finish callback, so if a
            // registered handler takes the task, no further rounds run.
            if (count < totalCount) {

                count++;
                TaskManager.Instance.Proccess(
                    task,
                    (ITask theTask) => {
                        Handler.Instance.StartCoroutine(InnerProccess(task, onFinish));
                    }
                );
            } else {
                if (onFinish != null) {
                    onFinish(this);
                }
            }
        }
    }
}
