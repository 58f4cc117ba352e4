/*
 * Routes posted events by their type T to delegates kept in one list per type. Handlers
 * (Func<T,bool>) and listeners (Action<T>) share that list. Post copies the list under a lock and
 * calls the delegates outside it, so a delegate may register or unregister during a post without
 * changing the post in progress.
 */
using System;
using System.Collections.Generic;

namespace Jalrinor.Events
{
    public class EventManager
    {
        public static readonly EventManager Instance = new EventManager();

        private readonly Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

        public void Register<T>(Action<T> listener)
        {
            Add(typeof(T), listener);
        }

        public void Unregister<T>(Action<T> listener)
        {
            Remove(typeof(T), listener);
        }

        public void RegisterHandler<T>(Func<T, bool> handler)
        {
            Add(typeof(T), handler);
        }

        public void UnregisterHandler<T>(Func<T, bool> handler)
        {
            Remove(typeof(T), handler);
        }

        /// <summary>
        /// Handlers see the event first; if none of them handles it (returns true), the listeners get it.
        /// </summary>
        public void Post<T>(T e)
        {
            Delegate[] delegates;
            lock (listeners)
            {
                List<Delegate> list;
                // The lookup uses typeof(T), the type known at the call site, so posting a
                // subclass through a base-typed variable reaches only the base type's delegates,
                // and a base type's delegates never see a post typed as the subclass.
                if (!listeners.TryGetValue(typeof(T), out list))
                {
                    return;
                }
                delegates = list.ToArray();
            }

            bool handled = false;
            foreach (Delegate d in delegates)
            {
                Func<T, bool> handler = d as Func<T, bool>;
                // Every handler runs even after one returns true; the flag only decides whether
                // the listener pass below happens.
                if (handler != null && handler(e))
                {
                    handled = true;
                }
            }

            if (!handled)
            {
                foreach (Delegate d in delegates)
                {
                    Action<T> listener = d as Action<T>;
                    if (listener != null)
                    {
                        listener(e);
                    }
                }
            }
        }

        private void Add(Type type, Delegate d)
        {
            lock (listeners)
            {
                List<Delegate> list;
                if (!listeners.TryGetValue(type, out list))
                {
                    list = new List<Delegate>();
                    listeners[type] = list;
                }
                // Delegate equality compares target and method, so registering the same method of
                // the same object twice keeps a single entry.
                if (!list.Contains(d))
                {
                    list.Add(d);
                }
            }
        }

        private void Remove(Type type, Delegate d)
        {
            lock (listeners)
            {
                List<Delegate> list;
                if (listeners.TryGetValue(type, out list))
                {
                    // List.Remove drops the first equal entry, which is the only one given the
                    // check in Add; an emptied list stays in the dictionary.
                    list.Remove(d);
                }
            }
        }
    }
}
