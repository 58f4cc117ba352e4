/*
 * Holds one KeyTicker per key in a dictionary. Each query finds the key's ticker with FindTicker
 * and passes the call on, or gives a fixed answer when the key has none. Update must be called
 * every frame to advance all tickers by Time.deltaTime. Unlock only calls ResetTicker.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalrinor.Times
{
    /// <summary>
    /// Count downs by key (cool-downs and locks of messages), advanced by Update once a frame.
    /// A key without a ticker counts nothing down: it is never running and always ready.
    /// </summary>
    public class KeyTickers<TKey>
    {
        private readonly Dictionary<TKey, KeyTicker<TKey>> tickers = new Dictionary<TKey, KeyTicker<TKey>>();

        public void AddTicker(TKey key, float duration)
        {
            // The indexer replaces an existing entry, so adding a key twice swaps in a new idle
            // ticker and drops the old count.
            this.tickers[key] = new KeyTicker<TKey>(duration);
        }

        public KeyTicker<TKey> FindTicker(TKey key)
        {
            KeyTicker<TKey> ticker;
            // On a miss TryGetValue leaves ticker null, and every caller tests for that.
            this.tickers.TryGetValue(key, out ticker);
            return ticker;
        }

        public void Update()
        {
            foreach (KeyTicker<TKey> ticker in this.tickers.Values)
            {
                ticker.Update(Time.deltaTime);
            }
        }

        public void Trigger(TKey key, object locker = null)
        {
            KeyTicker<TKey> ticker = this.FindTicker(key);
            // Triggering a key that was never added does nothing, so AddTicker must come first.
            if (ticker != null)
            {
                ticker.Trigger(locker);
            }
        }

        public void ResetTicker(TKey key)
        {
            KeyTicker<TKey> ticker = this.FindTicker(key);
            if (ticker != null)
            {
                ticker.Reset();
            }
        }

        public void Unlock(TKey key)
        {
            this.ResetTicker(key);
        }

        public bool IsRunning(TKey key)
        {
            KeyTicker<TKey> ticker = this.FindTicker(key);
            return ticker != null && ticker.IsRunning();
        }

        public bool IsLocker(TKey key, object locker)
        {
            KeyTicker<TKey> ticker = this.FindTicker(key);
            // A missing key gives false even for a null locker.
            return ticker != null && ticker.IsLocker(locker);
        }

        public bool IsVisitable(TKey key, object locker)
        {
            KeyTicker<TKey> ticker = this.FindTicker(key);
            // Example: a 2 s ticker triggered by locker A. After 1 s, A may visit and B may not.
            // After 2 s the count is down and both may.
            return ticker == null || ticker.IsVisitable(locker);
        }

        public float CountDownPercent(TKey key)
        {
            KeyTicker<TKey> ticker = this.FindTicker(key);
            // A missing key reads 1, the same as a finished count down.
            return ticker != null ? ticker.CountDownPercent() : 1;
        }
    }
}
