/*
 * Wraps the SoundVariation returned by a play call so callers can query or stop it; with a null or
 * destroyed variation, queries return null or false and stops do nothing.
 */
using UnityEngine;

namespace Branevia.Sound
{
    public struct PlayingSound
    {
        private SoundVariation _soundVariationInstance;

        internal PlayingSound(SoundVariation soundVariationInstance)
        {
            _soundVariationInstance = soundVariationInstance;
        }

        public AudioSource AudioSource
        {
            get { return _isValidInstance ? _soundVariationInstance.AudioSource : null; }
        }

        public bool IsPlaying
        {
            get { return _isValidInstance && _soundVariationInstance.IsPlaying; }
        }

        public bool IsLooping
        {
            get { return _isValidInstance && _soundVariationInstance.IsLooping; }
        }

        private bool _isValidInstance
        {
            // Unity's null check on gameObject treats a destroyed object as null.
            get { return _soundVariationInstance != null && _soundVariationInstance.gameObject != null; }
        }

        public void Stop()
        {
            if (IsPlaying == false)
            {
                return;
            }

            _soundVariationInstance.Stop();
            // Dropping the reference makes later calls on this copy do nothing; because this is a
            // struct, copies made earlier still hold the variation.
            _soundVariationInstance = null;
        }

        public void FadingStop(float fadeDuration)
        {
            if (IsPlaying == false)
            {
                return;
            }

            _soundVariationInstance.FadingStop(fadeDuration);
            _soundVariationInstance = null;
        }
    }
}
