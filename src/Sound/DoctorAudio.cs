using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Sound
{
    public class DoctorAudio
    {
        private DoctorAudio()
        {
        }

        private static readonly Dictionary<string, SoundGroup> _soundGroups = new Dictionary<string, SoundGroup>();

        public static bool LogFailures = true;

        /// <summary>
        ///     This function is used to play a 2D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        public static PlayingSound Play2D(string soundId)
        {
            return Play2D(soundId, false, 0.0f);
        }

        /// <summary>
        ///     This function is used to play a 2D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="repeat">Determines whether to repeat the sound or not.</param>
        public static PlayingSound Play2D(string soundId, bool repeat)
        {
            return Play2D(soundId, repeat, 0.0f);
        }

        /// <summary>
        ///     This function is used to play a 2D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="delay">The amount of seconds to delay before playing the sound.</param>
        public static PlayingSound Play2D(string soundId, float delay)
        {
            return Play2D(soundId, false, delay);
        }

        /// <summary>
        ///     This function is used to play a 2D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="repeat">Determines whether to repeat the sound or not.</param>
        /// <param name="delay">The amount of seconds to delay before playing the sound.</param>
        public static PlayingSound Play2D(string soundId, bool repeat, float delay)
        {
            if (_disablePlayback)
            {
                LogDisabledAudio();
                return new PlayingSound(null);
            }

            SoundGroup group;
            if (_soundGroups.TryGetValue(soundId, out group))
            {
                return new PlayingSound(group.Play(repeat, delay));
            }

            if (LogFailures)
            {
                Debugging.DebugMessenger.LogWarningFormat<DoctorAudio>("[Play2D] No sound group registered with the name '{0}'", soundId);
            }
            return new PlayingSound(null);
        }

        /// <summary>
        ///     This function is used to play a 2D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="playBehaviour">
        ///     Naturally, if we want to have a % random volume and pitch, it's easily done through a C#
        ///     'predicates' style function.
        /// </param>
        public static PlayingSound Play2D(string soundId, System.Action<AudioSource> playBehaviour)
        {
            return Play2D(soundId, false, playBehaviour);
        }

        /// <summary>
        ///     This function is used to play a 2D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="repeat">Determines whether to repeat the sound or not.</param>
        /// <param name="playBehaviour">
        ///     Naturally, if we want to have a % random volume and pitch, it's easily done through a C#
        ///     'predicates' style function.
        /// </param>
        public static PlayingSound Play2D(string soundId, bool repeat, System.Action<AudioSource> playBehaviour)
        {
            if (_disablePlayback)
            {
                LogDisabledAudio();
                return new PlayingSound(null);
            }

            SoundGroup group;
            if (_soundGroups.TryGetValue(soundId, out group))
            {
                return new PlayingSound(group.Play(repeat, playBehaviour));
            }

            if (LogFailures)
            {
                Debugging.DebugMessenger.LogWarningFormat<DoctorAudio>("[Play2D] No sound group registered with the name '{0}'", soundId);
            }
            return new PlayingSound(null);
        }

        /// <summary>
        ///     This function is used to play a 3D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="follow">Moves the sound around with this Transform. If null, sound stays at origin without moving.</param>
        public static PlayingSound Play3D(string soundId, Transform follow)
        {
            return Play3D(soundId, follow, false, 0.0f);
        }

        /// <summary>
        ///     This function is used to play a 3D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="repeat">Determines whether to repeat the sound or not.</param>
        /// <param name="follow">Moves the sound around with this Transform. If null, sound stays at origin without moving.</param>
        public static PlayingSound Play3D(string soundId, Transform follow, bool repeat)
        {
            return Play3D(soundId, follow, repeat, 0.0f);
        }

        /// <summary>
        ///     This function is used to play a 3D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="follow">Moves the sound around with this Transform. If null, sound stays at origin without moving.</param>
        /// <param name="delay">The amount of seconds to delay before playing the sound.</param>
        public static PlayingSound Play3D(string soundId, Transform follow, float delay)
        {
            return Play3D(soundId, follow, false, delay);
        }

        /// <summary>
        ///     This function is used to play a 3D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="follow">Moves the sound around with this Transform. If null, sound stays at origin without moving.</param>
        /// <param name="repeat">Determines whether to repeat the sound or not.</param>
        /// <param name="delay">The amount of seconds to delay before playing the sound.</param>
        public static PlayingSound Play3D(string soundId, Transform follow, bool repeat, float delay)
        {
            if (_disablePlayback)
            {
                LogDisabledAudio();
                return new PlayingSound(null);
            }

            SoundGroup group;
            if (_soundGroups.TryGetValue(soundId, out group))
            {
                var sound = group.Play(follow, repeat, delay);
                return new PlayingSound(sound);
            }

            if (LogFailures)
            {
                Debugging.DebugMessenger.LogWarningFormat<DoctorAudio>("[Play3D] No sound group registered with the name '{0}'", soundId);
            }
            return new PlayingSound(null);
        }

        /// <summary>
        ///     This function is used to play a 3D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="position">Plays the sound at this Vector3 position.</param>
        public static PlayingSound Play3D(string soundId, Vector3 position)
        {
            return Play3D(soundId, position, false, 0.0f);
        }

        /// <summary>
        ///     This function is used to play a 3D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="position">Plays the sound at this Vector3 position.</param>
        /// <param name="repeat">Determines whether to repeat the sound or not.</param>
        public static PlayingSound Play3D(string soundId, Vector3 position, bool repeat)
        {
            return Play3D(soundId, position, repeat, 0.0f);
        }

        /// <summary>
        ///     This function is used to play a 3D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="position">Plays the sound at this Vector3 position.</param>
        /// <param name="delay">The amount of seconds to delay before playing the sound.</param>
        public static PlayingSound Play3D(string soundId, Vector3 position, float delay)
        {
            return Play3D(soundId, position, false, delay);
        }

        /// <summary>
        ///     This function is used to play a 3D sound from a sound group (not a clip). Returns a PlayingSound instance that
        ///     allows for easy controlling of the sound played.
        /// </summary>
        /// <param name="soundId">ID of the sound group to be played. This is the name of the sound group.</param>
        /// <param name="position">Plays the sound at this Vector3 position.</param>
        /// <param name="repeat">Determines whether to repeat the sound or not.</param>
        /// <param name="delay">The amount of seconds to delay before playing the sound.</param>
        public static PlayingSound Play3D(string soundId, Vector3 position, bool repeat, float delay)
        {
            if (_disablePlayback)
            {
                LogDisabledAudio();
                return new PlayingSound(null);
            }

            SoundGroup group;
            if (_soundGroups.TryGetValue(soundId, out group))
            {
                var sound = group.Play(position, repeat, delay);
                return new PlayingSound(sound);
            }

            if (LogFailures)
            {
                Debugging.DebugMessenger.LogWarningFormat<DoctorAudio>("[Play3D] No sound group registered with the name '{0}'", soundId);
            }
            return new PlayingSound(null);
        }

        private static bool _disablePlayback = false;

        public static void TogglePlayback(bool toggle)
        {
            _disablePlayback = !toggle;
            if (LogFailures)
            {
                Debugging.DebugMessenger.Log<DoctorAudio>("Turning Audio Playback " + (!_disablePlayback ? "ON" : "OFF"));
            }
        }

        private static void LogDisabledAudio()
        {
            if (LogFailures)
            {
                Debugging.DebugMessenger.LogWarningFormat<DoctorAudio>("Currently, audio playback is disabled");
            }
        }

        public static void Stop(string soundId)
        {
            SoundGroup group;

            if (_soundGroups.TryGetValue(soundId, out group))
            {
                group.Stop();
            }
        }

        public static void FadingStop(string soundId, float fadeDuration)
        {
            SoundGroup group;

            if (_soundGroups.TryGetValue(soundId, out group))
            {
                group.FadingStop(fadeDuration);
            }
        }

        public static void StopAllSounds()
        {
            foreach (var group in _soundGroups.Values)
            {
                group.Stop();
            }
        }

        public static bool RegisterSoundGroup(SoundGroup soundGroup)
        {
            SoundGroup registeredGroup;
            if (_soundGroups.TryGetValue(soundGroup.name, out registeredGroup))
            {
                if (LogFailures)
                {
                    Debugging.DebugMessenger.LogWarningFormat<SoundGroup, string, SoundGroup>(
                        registeredGroup,
                        "[DoctorAudio::RegisterSoundGroup] Sound group '{0}' already registered by {1}",
                        soundGroup.name,
                        registeredGroup);
                }
                return false;
            }
            else
            {
                _soundGroups.Add(soundGroup.name, soundGroup);
                return true;
            }
        }

        public static void UnregisterSoundGroup(SoundGroup soundGroup)
        {
            SoundGroup registeredGroup;

            if (_soundGroups.TryGetValue(soundGroup.name, out registeredGroup))
            {
                if (registeredGroup == soundGroup)
                {
                    _soundGroups.Remove(soundGroup.name);
                }
                else if (LogFailures)
                {
                    Debugging.DebugMessenger.LogWarningFormat<SoundGroup, string>(
                        soundGroup,
                        "[DoctorAudio::UnregisterSoundGroup] Sound group was not pre-registered with name '{0}'!",
                        soundGroup.name);
                }
            }
            else if (LogFailures)
            {
                Debugging.DebugMessenger.LogWarningFormat<SoundGroup, string>(
                    soundGroup,
                    "[DoctorAudio::UnregisterSoundGroup] No sound group registered with the name '{0}'!",
                    soundGroup.name);
            }
        }

        public static bool HasRegisteredSoundGroup(string soundGroupName)
        {
            return _soundGroups.ContainsKey(soundGroupName);
        }
    }
}
