/*
 * Plays named sounds as music or effects for a singleton manager: names are matched against the
 * GameObject names of the AudioSources in audioSources, and the string overloads resolve a name
 * then forward to the AudioSource overloads. Playing sources are tracked in currentMusics and
 * currentEffects, each capped so that adding past the cap stops and drops the oldest entry. A
 * non-looping source gets a delayed stop after its clip length, kept per source in stopCoroutines
 * so a replay cancels the earlier one. Positional effects instead play a pooled clone from an
 * AudioSourceRecycle created per source name on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;

namespace Jalrinor.Sounds {

    public class AbsSoundManager<TInstance> : SingletonScript<TInstance>
        where TInstance : AbsSoundManager<TInstance> {
        /// <summary>
        /// Lookup table for every name-based call; with duplicate names the first match in list
        /// order wins.
        /// </summary>
        public List<AudioSource> audioSources = new List<AudioSource>();
        /// <summary>
        /// Sources in the order they were added, oldest at index 0; Enqueue evicts from the front
        /// once musicCount entries are held.
        /// </summary>
        public List<AudioSource> currentMusics = new List<AudioSource>();
        public List<AudioSource> currentEffects = new List<AudioSource>();
        public List<AudioSourceRecycle> audioSourceRecycles = new List<AudioSourceRecycle>();
        private int musicCount = 3;
        private int effectCount = 30;
        /// <summary>
        /// At most one pending delayed stop per AudioSource, shared by music and effects, so
        /// playing a source as an effect replaces a stop scheduled when it was played as music.
        /// </summary>
        private Dictionary<AudioSource, Coroutine> stopCoroutines = new Dictionary<AudioSource, Coroutine>();

        public virtual bool IsPlaying(string name) {
            return IsPlaying(GetAudioSource(name));
        }

        public virtual void PlayMusic(string name) {
            PlayMusic(GetAudioSource(name));
        }

        public virtual void StopMusic(string name) {
            StopMusic(GetAudioSource(name));
        }

        public virtual void PauseMusic(string name) {
            PauseMusic(GetAudioSource(name));
        }

        /// <summary>
        /// Stops each tracked music but leaves it in currentMusics, and any scheduled delayed stops
        /// still run later.
        /// </summary>
        public virtual void StopAllMusic() {
            for (int i = 0; i < this.currentMusics.Count; i++) {
                this.currentMusics[i].Stop();
            }
        }

        public virtual void PlayEffect(string name, bool restart = false) {
            PlayEffect(GetAudioSource(name), restart);
        }

        public virtual void PlayEffect(string name, float delay, bool restart = false) {
            PlayEffectDelay(GetAudioSource(name), delay, restart);
        }

        /// <summary>
        /// Names with no matching source become null entries, which the AudioSource overload skips.
        /// </summary>
        public virtual void PlayEffectQueue(params string[] names) {
            var audioSources = new AudioSource[names.Length];
            for (int i = 0; i < names.Length; i++) {
                audioSources[i] = GetAudioSource(names[i]);
            }
            PlayEffectQueue(audioSources);
        }

        public virtual void StopEffect(string name) {
            StopEffect(GetAudioSource(name));
        }

        public virtual void PauseEffect(string name) {
            PauseEffect(GetAudioSource(name));
        }

        public virtual void StopAllEffect() {
            for (int i = 0; i < this.currentEffects.Count; i++) {
                this.currentEffects[i].Stop();
            }
        }

        public virtual void PlayEffect(string name, Vector3 position) {
            PlayEffect(GetAudioSource(name), position);
        }

        public virtual void PlayEffect(string name, Vector3 position, float delay) {
            PlayEffect(GetAudioSource(name), position, delay);
        }

        public virtual void PlayEffect(AudioSource audioSource, Vector3 position) {
            StartCoroutine(PlayEffectC(audioSource, position));
        }

        /// <summary>
        /// Plays a pooled clone at the given world position instead of the source itself, so
        /// several copies of the same sound can overlap.
        /// </summary>
        public virtual IEnumerator PlayEffectC(AudioSource audioSource, Vector3 position) {
            if (audioSource != null) {
                AudioSourceRecycle asr = GetOrNewAudioSourceRecycle(audioSource);
                AudioSourceRecycle.AudioRecycleItem recycleItem = asr.Retain() as AudioSourceRecycle.AudioRecycleItem;

                // A null result from Retain plays nothing; the coroutine just ends.
                if (recycleItem != null) {
                    GameObject go = recycleItem.audio.gameObject;
                    // Moves the clone from its pool object to this manager before positioning it.
                    go.transform.parent = this.transform;
                    go.transform.position = position;
                    var newAudioSource = go.GetComponent<AudioSource>();
                    newAudioSource.Play();
                    Enqueue(newAudioSource, currentEffects, effectCount);

                    // Waits the template's clip length, which matches the clone's since the clone
                    // was instantiated from it; if the clone is evicted from currentEffects
                    // meanwhile, it stays retained until this wait ends.
                    yield return new WaitForSeconds(audioSource.clip.length);

                    Dequeue(newAudioSource, currentEffects);
                    // Release stops the clone and returns it to the pool.
                    recycleItem.Release();
                }
            }
        }


        public virtual void PlayEffect(AudioSource audioSource, Vector3 position, float delay) {
            StartCoroutine(PlayEffectC(audioSource, position, delay));
        }

        /// <summary>
        /// Waits, then runs the positional effect, which itself starts a further coroutine.
        /// </summary>
        public virtual IEnumerator PlayEffectC(AudioSource audioSource, Vector3 position, float delay) {
            yield return new WaitForSeconds(delay);
            PlayEffect(audioSource, position);
        }

        /// <summary>
        /// Linear scan by exact GameObject name; returns null when nothing matches, which the play,
        /// stop and pause methods treat as a no-op.
        /// </summary>
        private AudioSource GetAudioSource(string name) {
            for (int i = 0; i < audioSources.Count; i++) {
                AudioSource audioSource = audioSources[i];
                if (audioSource.name.Equals(name)) {
                    return audioSource;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the pool for this name if needed and fills it to its maximum before the first
        /// positional play.
        /// </summary>
        public virtual void WarmUp(string name) {
            AudioSourceRecycle asr = GetOrNewAudioSourceRecycle(name);
            asr.WarmUp();
        }

        /// <summary>
        /// Only affects later plays: PlayMusic and PlayEffect read loop to decide whether to
        /// schedule a delayed stop.
        /// </summary>
        public virtual void Loop(string name) {
            AudioSource source = GetAudioSource(name);
            if (source != null) {
                source.loop = true;
            }
        }

        // Audio recycle

        private AudioSourceRecycle GetOrNewAudioSourceRecycle(string name) {
            var source = GetAudioSource(name);
            // Pools are keyed by the name of their template GameObject.
            AudioSourceRecycle asr = GetAudioSourceRecycle(source.name);
            if (asr == null) {
                asr = AddAudioSourceRecycle(source);
            }
            return asr;
        }

        private AudioSourceRecycle GetOrNewAudioSourceRecycle(AudioSource audioSource) {
            AudioSourceRecycle asr = GetAudioSourceRecycle(audioSource.name);
            if (asr == null) {
                asr = AddAudioSourceRecycle(audioSource);
            }
            return asr;
        }

        /// <summary>
        /// Always creates a new pool, even if one for this name exists; lookups return the first
        /// pool added for a name.
        /// </summary>
        public AudioSourceRecycle AddAudioSourceRecycle(AudioSource audioSource) {
            GameObject recycleGo = new GameObject(audioSource.name + "_recycle");
            recycleGo.transform.parent = this.transform;
            // The pool object is a child of this manager, placed at the world origin with zero
            // rotation.
            recycleGo.transform.position = Vector3.zero;
            recycleGo.transform.localEulerAngles = Vector3.zero;
            AudioSourceRecycle asr = recycleGo.AddComponent<AudioSourceRecycle>();
            asr.origGo = audioSource.gameObject;
            audioSourceRecycles.Add(asr);
            return asr;
        }

        private AudioSourceRecycle GetAudioSourceRecycle(string name) {
            for (int i = 0; i < audioSourceRecycles.Count; i++) {
                AudioSourceRecycle asr = audioSourceRecycles[i];
                if (asr.origGo.name.Equals(name)) {
                    return asr;
                }
            }
            return null;
        }

        private bool IsPlaying(AudioSource audioSource) {
            if (audioSource == null) {
                return false;
            }
            return audioSource.isPlaying;
        }


        // Music

        public virtual void PlayMusic(AudioSource audioSource) {
            if (audioSource == null) {
                return;
            }

            // Enqueue runs before Play, so with musicCount 3 and three musics tracked, the oldest
            // is stopped and dropped before the fourth starts; a source already tracked keeps its
            // place.
            Enqueue(audioSource, currentMusics, musicCount);

            audioSource.Play();

            // Schedules a stop after the clip length, replacing any earlier scheduled stop for
            // this source; a looping source plays until stopped.
            if (!audioSource.loop) {
                StopMusicDelay(audioSource, audioSource.clip.length);
            }
        }

        public virtual void PlayMusicDelay(AudioSource audioSource, float delay) {
            StartCoroutine(PlayMusicDelayC(audioSource, delay));
        }

        private IEnumerator PlayMusicDelayC(AudioSource audioSource, float delay) {
            yield return new WaitForSeconds(delay);
            PlayMusic(audioSource);
        }

        private void StopMusic(AudioSource audioSource) {
            if (audioSource == null) {
                return;
            }

            audioSource.Stop();

            // Dequeue does nothing if the source was already evicted.
            Dequeue(audioSource, currentMusics);
        }

        private void StopMusicDelay(AudioSource audioSource, float delay) {
            CancelStopDelay(audioSource);
            stopCoroutines[audioSource] = StartCoroutine(StopMusicDelayC(audioSource, delay));
        }

        /// <summary>
        /// Stops the pending coroutine if there is one and clears the entry; a missing entry is
        /// simply ignored.
        /// </summary>
        private void CancelStopDelay(AudioSource audioSource) {
            Coroutine previous;
            if (stopCoroutines.TryGetValue(audioSource, out previous) && previous != null) {
                StopCoroutine(previous);
            }
            stopCoroutines.Remove(audioSource);
        }

        private IEnumerator StopMusicDelayC(AudioSource audioSource, float delay) {
            yield return new WaitForSeconds(delay);
            StopMusic(audioSource);
        }

        private void PauseMusic(AudioSource audioSource) {
            if (audioSource == null) {
                return;
            }

            audioSource.Pause();
        }

        // Effect

        private void PlayEffectQueue(params AudioSource[] audioSources) {
            // Each effect starts 0.2 seconds after the sum of earlier clip lengths: for clips of
            // 1.0 and 2.5 seconds followed by a third, they start at 0.2, 1.2 and 3.7 seconds.
            // Skipped null entries add no delay.
            float delay = 0.0f;
            for (int i = 0; i < audioSources.Length; i++) {
                AudioSource effect = audioSources[i];
                if (effect == null) {
                    continue;
                }
                PlayEffectDelay(effect, delay + 0.2f);
                delay += effect.clip.length;
            }
        }

        private void PlayEffectDelay(AudioSource audioSource, float delay, bool restart = false) {
            StartCoroutine(PlayEffectDelayC(audioSource, delay, restart));
        }

        private IEnumerator PlayEffectDelayC(AudioSource audioSource, float delay, bool restart = false) {
            yield return new WaitForSeconds(delay);
            PlayEffect(audioSource, restart);
        }

        /// <summary>
        /// Without restart, a source that is already playing is left alone; with restart, Play
        /// starts it over from the beginning and its delayed stop is rescheduled from now.
        /// </summary>
        public virtual void PlayEffect(AudioSource audioSource, bool restart = false) {
            if (audioSource == null) {
                return;
            }
            if (!restart) {
                if (audioSource.isPlaying) {
                    return;
                }
            }

            Enqueue(audioSource, currentEffects, effectCount);

            audioSource.Play();

            if (!audioSource.loop) {
                StopEffectDelay(audioSource, audioSource.clip.length);
            }
        }

        public virtual void StopEffect(AudioSource audioSource) {
            if (audioSource == null) {
                return;
            }

            audioSource.Stop();

            Dequeue(audioSource, currentEffects);
        }

        private void StopEffectDelay(AudioSource audioSource, float delay) {
            CancelStopDelay(audioSource);
            stopCoroutines[audioSource] = StartCoroutine(StopEffectDelayC(audioSource, delay));
        }

        private IEnumerator StopEffectDelayC(AudioSource audioSource, float delay) {
            yield return new WaitForSeconds(delay);
            StopEffect(audioSource);
        }

        public virtual void PauseEffect(AudioSource audioSource) {
            if (audioSource == null) {
                return;
            }

            audioSource.Pause();
        }

        /// <summary>
        /// Adds the source at the back unless it is already listed; when the list holds maxCount or
        /// more, the front entry is stopped and removed first. The evicted source's pending delayed
        /// stop, if any, still runs later and then finds nothing to dequeue.
        /// </summary>
        private void Enqueue(AudioSource audioSource, List<AudioSource> list, int maxCount) {
            if (audioSource != null && list != null && !list.Contains(audioSource)) {
                if (list.Count >= maxCount) {
                    AudioSource tempEffect = list[0];
                    tempEffect.Stop();
                    list.Remove(tempEffect);
                }
                list.Add(audioSource);
            }
        }

        private void Dequeue(AudioSource audioSource, List<AudioSource> list) {
            if (audioSource != null && list != null && list.Contains(audioSource)) {
                list.Remove(audioSource);
            }
        }
    }
}
