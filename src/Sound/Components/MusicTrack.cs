/*
 * Crossfades music so only the top enabled track is audible. Enabled tracks share a static list
 * ordered by Priority, then by latest enable, and every frame each track moves its fade volume
 * toward 1 if first and toward 0 otherwise, in unscaled time. Fade volume is a fraction of the
 * source's volume at Awake. A track can destroy or deactivate itself after more than two silent
 * frames, as its flags choose.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Branevia.Sound.Components
{
    [RequireComponent(typeof(AudioSource))]
    internal class MusicTrack : MonoBehaviour
    {
        private const float FadeTime = 0.7f;
        /// <summary>
        /// Fraction of full volume per second: 1 / 0.7 ≈ 1.43, so a full fade from 1 to 0 takes 0.7
        /// seconds.
        /// </summary>
        private static float FadeSpeed { get { return 1.0f / FadeTime; } }

        public bool DisableAfterFinished;
        public bool DestroyAfterFading;
        public bool Persistent;
        public bool IgnoreListenerPause = true;
        public int Priority;

        /// <summary>
        /// Taken from _globalOrder on each enable; a larger value means enabled later and ranks
        /// ahead among equal priorities.
        /// </summary>
        private int _instanceOrder;
        static private int _globalOrder;

        static readonly List<MusicTrack> CurrentTracks = new List<MusicTrack>();
        private static MusicTrack CurrentTrack { get { return CurrentTracks.Count > 0 ? CurrentTracks[0] : null; } }

        private int _framesWithoutPlaying;
        private AudioSource _audioSource;
        private float _defaultVolume;

        private float FadeVolume
        {
            get { return _audioSource.volume/_defaultVolume; }
            set { _audioSource.volume = _defaultVolume * value; }
        }

        public void Awake()
        {
            if (Persistent)
            {
                transform.parent = null;
                DontDestroyOnLoad(this);
            }

            _audioSource = GetComponent<AudioSource>();
            _defaultVolume = _audioSource.volume;
            // A track woken while another is current starts silent and fades in once it becomes
            // first; a track woken with none current starts at full volume.
            FadeVolume = CurrentTrack == null ? 1.0f : 0.0f;

            _audioSource.ignoreListenerPause = IgnoreListenerPause;
        }

        void RemoveFromList()
        {
            while (CurrentTracks.Contains(this))
            {
                CurrentTracks.Remove(this);
            }
            CurrentTracks.Sort(CompareFunction);
        }

        int CompareFunction(MusicTrack a, MusicTrack b)
        {
            if (a.Priority != b.Priority)
            {
                return b.Priority - a.Priority;
            }
            return b._instanceOrder - a._instanceOrder;
        }

        public void OnEnable()
        {
            // Clip names are compared, so a track with the same clip as the current one is stopped
            // and destroyed and the current one keeps playing.
            if (CurrentTrack != null && CurrentTrack._audioSource != null && CurrentTrack._audioSource.clip.name.Equals(_audioSource.clip.name))
            {
                _audioSource.Stop();
                Destroy(gameObject);
                return;
            }

            RemoveFromList();
            _instanceOrder = _globalOrder++;
            CurrentTracks.Add(this);
            CurrentTracks.Sort(CompareFunction);
            _framesWithoutPlaying = 0;
        }

        public void OnDisable()
        {
            RemoveFromList();
        }

        public void Update()
        {
            float desiredVolume = CurrentTrack == this ? 1.0f : 0.0f;

            float maxDelta = FadeSpeed * Time.unscaledDeltaTime;
            float fadeVolume = Mathf.MoveTowards(FadeVolume, desiredVolume, maxDelta);
            // Below 0.0001 the source is disabled and FadeVolume is left as it was, rather than
            // being set to that tiny value.
            if (fadeVolume > 0.0001f)
            {
                _audioSource.enabled = true;
                FadeVolume = fadeVolume;
            }
            else
            {
                _audioSource.enabled = false;
            }

            if (!_audioSource.isPlaying)
            {
                _framesWithoutPlaying++;
            }
            else
            {
                _framesWithoutPlaying = 0;
            }

            if (DestroyAfterFading)
            {
                if (_framesWithoutPlaying > 2)
                {
                    Destroy(gameObject);
                }
            }

            if (DisableAfterFinished)
            {
                if (!_audioSource.loop && _framesWithoutPlaying > 2)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
