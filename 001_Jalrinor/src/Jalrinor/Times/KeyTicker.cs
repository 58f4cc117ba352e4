namespace Jalrinor.Times
{
    /// <summary>
    /// The ticker of one key of a KeyTickers: a trigger starts its count down and names who holds it (the locker).
    /// </summary>
    public class KeyTicker<TKey>
    {
        private readonly float duration;

        private float remaining;

        private object locker;

        public KeyTicker(float duration)
        {
            this.duration = duration;
        }

        public void Trigger(object locker)
        {
            this.remaining = this.duration;
            this.locker = locker;
        }

        public void Update(float deltaTime)
        {
            if (this.remaining > 0)
            {
                this.remaining -= deltaTime;
            }
        }

        public void Reset()
        {
            this.remaining = 0;
            this.locker = null;
        }

        public bool IsRunning()
        {
            return this.remaining > 0;
        }

        public bool IsLocker(object locker)
        {
            return this.locker == locker;
        }

        /// <summary>
        /// Free to use for this locker: not counting down, or held by it.
        /// </summary>
        public bool IsVisitable(object locker)
        {
            return !this.IsRunning() || this.IsLocker(locker);
        }

        /// <summary>
        /// The part of the count down that has passed, 1 when it is not running.
        /// </summary>
        public float CountDownPercent()
        {
            return this.IsRunning() ? 1 - this.remaining / this.duration : 1;
        }
    }
}
