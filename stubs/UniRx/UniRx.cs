// Stand-in for UniRx (Reactive Extensions for Unity, not available here): Subject, Observable.EveryUpdate driven by the engine's frame loop, MainThreadDispatcher.Post.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    // UniRx for Unity's old .NET profile declares its own observer interfaces; the game names UniRx.IObservable<T>.
    public interface IObserver<T>
    {
        void OnNext(T value);
        void OnError(Exception error);
        void OnCompleted();
    }

    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }

    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        private bool stopped;
        private Exception error;

        public void OnNext(T value)
        {
            if (stopped) return;
            foreach (IObserver<T> o in observers.ToArray())
                o.OnNext(value);
        }

        public void OnError(Exception error)
        {
            if (stopped) return;
            stopped = true;
            this.error = error;
            IObserver<T>[] current = observers.ToArray();
            observers.Clear();
            foreach (IObserver<T> o in current)
                o.OnError(error);
        }

        public void OnCompleted()
        {
            if (stopped) return;
            stopped = true;
            IObserver<T>[] current = observers.ToArray();
            observers.Clear();
            foreach (IObserver<T> o in current)
                o.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (stopped)
            {
                if (error != null) observer.OnError(error);
                else observer.OnCompleted();
                return new Subscription(null);
            }
            observers.Add(observer);
            return new Subscription(() => observers.Remove(observer));
        }
    }

    public static class Observable
    {
        // Emits Time.frameCount once per frame, from the dispatcher host's Update.
        public static IObservable<long> EveryUpdate()
        {
            return new EveryUpdateObservable();
        }

        private sealed class EveryUpdateObservable : IObservable<long>
        {
            public IDisposable Subscribe(IObserver<long> observer)
            {
                return MainThreadDispatcher.AddUpdateObserver(observer);
            }
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new ActionObserver<T>(onNext));
        }

        private sealed class ActionObserver<T> : IObserver<T>
        {
            private readonly Action<T> onNext;

            public ActionObserver(Action<T> onNext)
            {
                this.onNext = onNext;
            }

            public void OnNext(T value) { onNext(value); }
            public void OnError(Exception error) { throw error; }
            public void OnCompleted() { }
        }
    }

    // UniRx's dispatcher is a MonoBehaviour on a game object named "MainThreadDispatcher" that survives scene loads.
    // Its Update runs what was posted and drives EveryUpdate. It is made on first use, or a scene may hold it.
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static readonly object gate = new object();
        private static readonly Queue<Action> posted = new Queue<Action>();
        private static readonly List<IObserver<long>> updateObservers = new List<IObserver<long>>();
        private static MainThreadDispatcher host;
        private static int engineThread = -1;

        // May be called from any thread; the action runs in the dispatcher's next Update, on the engine's thread.
        public static void Post(Action action)
        {
            lock (gate) posted.Enqueue(action);
            // The game object can only be made on the engine's thread; before any dispatcher has run, that thread is not known yet.
            int current = Thread.CurrentThread.ManagedThreadId;
            if (engineThread < 0 || engineThread == current) EnsureHost();
        }

        internal static IDisposable AddUpdateObserver(IObserver<long> observer)
        {
            EnsureHost();
            updateObservers.Add(observer);
            return new Subscription(() => updateObservers.Remove(observer));
        }

        private static void EnsureHost()
        {
            if (host != null) return;
            GameObject go = new GameObject("MainThreadDispatcher");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<MainThreadDispatcher>();
        }

        private void Awake()
        {
            engineThread = Thread.CurrentThread.ManagedThreadId;
            // a scene's own dispatcher survives scene loads as a made one does; a later copy goes
            if (host == null) { host = this; DontDestroyOnLoad(gameObject); }
            else if (!ReferenceEquals(host, this)) Destroy(gameObject);
        }

        private void Update()
        {
            if (!ReferenceEquals(host, this)) return;
            engineThread = Thread.CurrentThread.ManagedThreadId;

            Action[] actions;
            lock (gate)
            {
                actions = posted.ToArray();
                posted.Clear();
            }
            foreach (Action action in actions)
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }

            long frame = Time.frameCount;
            foreach (IObserver<long> o in updateObservers.ToArray())
            {
                if (!updateObservers.Contains(o)) continue;
                try { o.OnNext(frame); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // When the dispatcher goes (Engine.Reset destroys everything), its EveryUpdate subscriptions go with it.
        private void OnDestroy()
        {
            if (!ReferenceEquals(host, this)) return;
            host = null;
            updateObservers.Clear();
        }
    }

    internal sealed class Subscription : IDisposable
    {
        private Action dispose;

        public Subscription(Action dispose)
        {
            this.dispose = dispose;
        }

        public void Dispose()
        {
            Action d = dispose;
            dispose = null;
            if (d != null) d();
        }
    }
}
