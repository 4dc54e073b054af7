/*
 * Drives one pooled AudioSource that plays a single randomized variation for its SoundGroup.
 * Initialize binds the group and builds a play-count helper from MaxCountPerFrame. Each Play
 * overload asks that helper first, then activates the object, sets random volume and pitch within
 * the configured ranges, and starts playback immediately, after a delay, or through a
 * caller-supplied behaviour. While the object is active, Update keeps it on a followed transform
 * and ramps the volume down during a fading stop. Once the source stops playing, Update calls
 * FinishPlaying, which deactivates and resets the object and passes it to the group's Recycle.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Branevia.Sound
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundVariation : MonoBehaviour
    {
        private AudioSource _cachedAudioSource;
        private SoundGroup _parentSoundGroup;

        public float SelectionWeight = 1f;
        /// <summary>
        /// Read only in Initialize, when it is passed to the play-count helper, so changing it
        /// later has no effect on an initialized variation.
        /// </summary>
        public int MaxCountPerFrame = 0;

        public float MinVolume = 1f;
        public float MaxVolume = 1f;

        public float MinPitch = 1f;
        public float MaxPitch = 1f;

        public bool IgnoreTimescale = false;

        private bool _isFollowingTransform;
        private Transform _followTransform;

        private bool _isFadingOff;
        private float _fadeOffVolumeStep;
        private PlayCountHelper _playCountHelper;

        public float AudioLength
        {
            get { return AudioSource.clip.length; }
        }

        public bool IsPlaying
        {
            // A fading stop counts as not playing, so callers see the variation as finished while
            // its volume is still ramping down.
            get { return AudioSource.isPlaying && !_isFadingOff ; }
        }

        public bool IsLooping
        {
            get { return IsPlaying && AudioSource.loop; }
        }

        internal AudioSource AudioSource
        {
            get
            {
                return _cachedAudioSource ?? (_cachedAudioSource = GetComponent<AudioSource>());
            }
        }

        internal void Initialize(SoundGroup parentSoundGroup)
        {
            _parentSoundGroup = parentSoundGroup;
            _playCountHelper = new PlayCountHelper(MaxCountPerFrame);

            // Swapping inverted bounds leaves MinVolume at or below MaxVolume for the Random.Range
            // calls in SetupVariation; for example, 0.8 and 0.5 become 0.5 and 0.8.
            if (MinVolume > MaxVolume)
            {
                float temp = MinVolume;
                MinVolume = MaxVolume;
                MaxVolume = temp;
            }

            if (MinPitch > MaxPitch)
            {
                float temp = MinPitch;
                MinPitch = MaxPitch;
                MaxPitch = temp;
            }
        }

        internal void Play(bool repeat, Action<AudioSource> playBehaviour)
        {
            if (!CheckPlayCount())
                return;

            PlayVariation(repeat, playBehaviour);
        }

        internal void Play(bool repeat, float delay)
        {
            if (!CheckPlayCount())
                return;

            PlayVariation(repeat, delay);
        }

        internal void Play(Vector3 position, bool repeat, float delay)
        {
            if (!CheckPlayCount())
                return;

            transform.position = position;
            PlayVariation(repeat, delay);
        }

        internal void Play(Transform follow, bool repeat, float delay)
        {
            if (!CheckPlayCount())
                return;

            _isFollowingTransform = true;
            _followTransform = follow;

            // The immediate copy puts the sound at the target before the first Update; otherwise
            // it would start at the origin, where FinishPlaying left it.
            transform.position = follow.position;
            PlayVariation(repeat, delay);
        }

        private bool CheckPlayCount()
        {
            if (_playCountHelper.CheckPlayCount())
                return true;

            // A refused play hands the instance straight back to its group's pool.
            FinishPlaying();
            return false;
        }

        internal void Stop()
        {
            AudioSource.Stop();
            FinishPlaying();
        }

        internal void FadingStop(float fadeDuration)
        {
            if (!IsLooping)
            {
                // A non-looping clip ends on its own, so the fade is capped at the time left in
                // the clip. For example, a 3 s clip at time 2.5 with fadeDuration 1 fades over 0.5
                // s.
                fadeDuration = Mathf.Min(fadeDuration, AudioSource.clip.length - AudioSource.time);
            }

            _isFadingOff = true;
            // The step is volume lost per second, so the fade is linear: volume 0.8 over 0.5 s
            // gives 1.6 per second and reaches zero after 0.5 s.
            _fadeOffVolumeStep = AudioSource.volume / fadeDuration;
        }

        [UsedImplicitly]
        private void Update()
        {
            UpdateFollowTransform();

            if (_isFadingOff)
            {
                // With IgnoreTimescale set, unscaled time is used, so the fade still progresses
                // while timescale is zero.
                float deltaTime = (!IgnoreTimescale) ? Time.deltaTime : Time.unscaledDeltaTime;
                AudioSource.volume -= _fadeOffVolumeStep * deltaTime;
                if (AudioSource.volume <= 0f)
                {
                    _isFadingOff = false;
                    // Stopping here makes the isPlaying check below release the variation in the
                    // same frame.
                    AudioSource.Stop();
                }
            }

            if (!AudioSource.isPlaying)
            {
                FinishPlaying();
            }
        }

        private void UpdateFollowTransform()
        {
            if (!_isFollowingTransform)
                return;

            if (_followTransform == null)
            {
                //The transform this emitter is watching for was destroyed.
                _isFollowingTransform = false;
                // Clearing loop lets the current pass finish; the clip then stops and Update
                // releases the variation.
                if (AudioSource.loop)
                {
                    AudioSource.loop = false;
                }

                return;
            }

            transform.position = _followTransform.position;
        }

        private void PlayVariation(bool repeat, float delay)
        {
            SetupVariation(repeat);

            if (delay <= 0f)
            {
                AudioSource.Play();
            }
            else
            {
                AudioSource.PlayDelayed(delay);
            }
        }

        private void PlayVariation(bool repeat, Action<AudioSource> playBehaviour)
        {
            SetupVariation(repeat);
            playBehaviour(AudioSource);
        }

        private void SetupVariation(bool repeat)
        {
            // Activation is required because FinishPlaying leaves pooled variations inactive, and
            // Update only runs on active objects.
            gameObject.SetActive(true);

            AudioSource.volume = UnityEngine.Random.Range(MinVolume, MaxVolume);
            AudioSource.pitch = UnityEngine.Random.Range(MinPitch, MaxPitch);
            AudioSource.loop = repeat;
            // ignoreListenerPause keeps this source audible while AudioListener.pause is set,
            // matching the IgnoreTimescale choice.
            AudioSource.ignoreListenerPause = IgnoreTimescale;
        }

        private void FinishPlaying()
        {
            // Clears follow and fade state and moves the object back to the origin, so the next
            // Play from the pool starts without leftovers.
            gameObject.SetActive(false);

            _isFadingOff = false;
            _isFollowingTransform = false;
            _followTransform = null;
            transform.position = Vector3.zero;

            if (_parentSoundGroup != null)
            {
                _parentSoundGroup.Recycle(this);
            }
        }
    }
}
