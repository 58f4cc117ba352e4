// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (Unity is not available here): keeps play state, sounds nothing.
namespace UnityEngine
{
    // Unity's audio ignores Time.timeScale, so play time is measured on the unscaled clock.
    public class AudioSource : Behaviour
    {
        float startedAt, pausedAfter = -1f;
        bool playing;
        AudioClip m_Clip;

        // A source on a placeholder object has the blank clip the unwritten scene would have given it.
        public AudioClip clip
        {
            get => m_Clip ?? (go != null && go.isPlaceholder ? m_Clip = new AudioClip { name = name } : null);
            set => m_Clip = value;
        }
        public bool loop { get; set; }

        public bool isPlaying => playing && clip != null && (loop || Elapsed < clip.length);

        float Elapsed => Time.realtimeSinceStartup - startedAt;

        // After Pause, Play resumes where it stopped; otherwise it starts from the beginning.
        public void Play()
        {
            startedAt = Time.realtimeSinceStartup - (pausedAfter >= 0f ? pausedAfter : 0f);
            pausedAfter = -1f;
            playing = true;
        }

        public void Pause()
        {
            if (!playing) return;
            pausedAfter = Elapsed;
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            pausedAfter = -1f;
        }
    }

    // A blank clip lasts one second; the engine's placeholders may set another length.
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioListener : Behaviour { }
}
