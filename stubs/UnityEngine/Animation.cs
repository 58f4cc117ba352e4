// Stand-in for UnityEngine's legacy Animation, AnimationState and AnimationCurve (Unity is not available here): keeps play state by Time.time, moves no bones.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        // Clips are not stored in the repository: a state is made on first ask, with a one-second clip.
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var state))
                    states[name] = state = new AnimationState(name);
                return state;
            }
        }

        public bool isPlaying => states.Values.Any(s => s.playing);
        public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.playing;

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            Begin(this[animation], mode);
            return true;
        }

        // No fading: the target plays at once and the others of its layer stop.
        public void CrossFade(string animation, float fadeLength = 0.3f) => Begin(this[animation], PlayMode.StopSameLayer);

        public void Blend(string animation)
        {
            var state = this[animation];
            if (!state.playing) state.Restart();
        }

        public void Sample() { }

        void Begin(AnimationState state, PlayMode mode)
        {
            foreach (var other in states.Values)
                if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer))
                    other.Stop();
            if (!state.playing) state.Restart();
        }
    }

    public class AnimationState
    {
        float baseTime, startedAt, m_Speed = 1f;
        bool m_Enabled;

        internal AnimationState(string name) { this.name = name; }

        public string name { get; }
        public float length => 1f;
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }

        public bool enabled
        {
            get => m_Enabled;
            set { baseTime = time; startedAt = Time.time; m_Enabled = value; }
        }

        public float speed
        {
            get => m_Speed;
            set { baseTime = time; startedAt = Time.time; m_Speed = value; }
        }

        public float time
        {
            get => m_Enabled ? baseTime + (Time.time - startedAt) * m_Speed : baseTime;
            set { baseTime = value; startedAt = Time.time; }
        }

        public float normalizedTime { get => time / length; set => time = value * length; }

        public void AddMixingTransform(Transform mix) { }

        // Loop, PingPong and ClampForever play on; Once and Default end after the clip's length.
        internal bool playing => m_Enabled &&
            (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length);

        internal void Restart() { time = 0f; enabled = true; }
        internal void Stop() { enabled = false; time = 0f; }
    }

    public class AnimationCurve
    {
        readonly SortedList<float, float> keys = new SortedList<float, float>();

        public int AddKey(float time, float value)
        {
            if (keys.ContainsKey(time)) return -1;
            keys.Add(time, value);
            return keys.IndexOfKey(time);
        }

        // Linear between keys, held before the first and after the last.
        public float Evaluate(float time)
        {
            if (keys.Count == 0) return 0f;
            IList<float> t = keys.Keys, v = keys.Values;
            if (time <= t[0]) return v[0];
            for (int i = 1; i < t.Count; i++)
                if (time <= t[i])
                    return v[i - 1] + (v[i] - v[i - 1]) * (time - t[i - 1]) / (t[i] - t[i - 1]);
            return v[t.Count - 1];
        }

        public void SmoothTangents(int index, float weight) { }
    }

    public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }
    public enum PlayMode { StopSameLayer, StopAll }
}
