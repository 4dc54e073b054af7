/*
 * Plays random weighted variations of one named sound from a pool of prebuilt instances. Awake
 * registers the group with DoctorAudio under its object name, gathers child SoundVariations whose
 * AudioSource has a clip, deactivates those templates and prefills a stack of clones per variation
 * name. Each Play passes the per-frame and cooldown limits, picks a weighted variation, pops or
 * creates an instance, tracks it as playing and starts it. Recycle moves an instance from the
 * playing list back to its stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace Branevia.Sound
{
    public class SoundGroup : MonoBehaviour
    {
        /// <summary>
        /// When false, the variation just picked is excluded from the next pick, so the same
        /// variation never plays twice in a row unless the group has only one.
        /// </summary>
        [SerializeField]
        [UsedImplicitly]
        private bool _allowRepeatVariations;

        /// <summary>
        /// Set only when registration succeeded; a group whose name was already taken skips all
        /// remaining setup in Awake.
        /// </summary>
        private bool _isRegistered;

        /// <summary>
        ///     Maximum number of times this sound group can start playing in a frame. Zero or less disables the limit.
        /// </summary>
        public int MaxCountPerFrame;

        /// <summary>
        ///     Minimum time in seconds that has to pass between each start-play call. Zero or less disables the cooldown.
        /// </summary>
        public float CooldownTime;

        private const int _minPoolSize = 4;

        /// <summary>
        /// Parallel to _masterVariationArray by index: whether each variation may be picked now,
        /// and its selection weight.
        /// </summary>
        private bool[] _masterAvailableArray;
        private float[] _masterWeightArray;

        private int _previousIndex = -1;

        private SoundVariation[] _masterVariationArray;

        private List<SoundVariation> _playingVariations;
        /// <summary>
        /// Idle instances keyed by variation name; two child variations with the same name make the
        /// Dictionary.Add in Awake throw.
        /// </summary>
        private Dictionary<string, Stack<SoundVariation>> _variationPool;

        private PlayCountHelper _playCountHelper;
        private CooldownHelper _cooldownHelper;

        internal SoundVariation Play(bool repeat, System.Action<AudioSource> playBehavior)
        {
            // The play-count check runs first and short-circuits, so a call refused by the
            // cooldown has still used one of the frame's plays.
            if (!_playCountHelper.CheckPlayCount() || !_cooldownHelper.CheckCooldown())
            {
                return null;
            }
            var variationInstance = GetRandomVariationInstance();
            if (variationInstance != null)
            {
                variationInstance.Play(repeat, playBehavior);
            }
            // Null when a limit refuses or no variation is available; DoctorAudio wraps that in an
            // empty PlayingSound.
            return variationInstance;
        }

        internal SoundVariation Play(bool repeat, float delay)
        {
            if (!_playCountHelper.CheckPlayCount() || !_cooldownHelper.CheckCooldown()) {
                return null;
            }
            var variationInstance = GetRandomVariationInstance();
            if (variationInstance != null)
            {
                variationInstance.Play(repeat, delay);
            }
            return variationInstance;
        }

        internal SoundVariation Play(Vector3 position, bool repeat, float delay)
        {
            if (!_playCountHelper.CheckPlayCount() || !_cooldownHelper.CheckCooldown())
            {
                return null;
            }
            var variationInstance = GetRandomVariationInstance();
            if (variationInstance != null)
            {
                variationInstance.Play(position, repeat, delay);
            }
            return variationInstance;
        }

        internal SoundVariation Play(Transform follow, bool repeat, float delay)
        {
            if (!_playCountHelper.CheckPlayCount() || !_cooldownHelper.CheckCooldown())
            {
                return null;
            }
            var variationInstance = GetRandomVariationInstance();
            if (variationInstance != null)
            {
                variationInstance.Play(follow, repeat, delay);
            }
            return variationInstance;
        }

        internal void Stop()
        {
            for (var iii = _playingVariations.Count - 1; iii >= 0; iii--)
            {
                _playingVariations[iii].Stop();
            }
        }

        internal void FadingStop(float fadeDuration)
        {
            for (var iii = _playingVariations.Count - 1; iii >= 0; iii--)
            {
                if (_playingVariations[iii].IsPlaying == false)
                {
                    continue;
                }

                _playingVariations[iii].FadingStop(fadeDuration);
            }
        }

        internal void Recycle(SoundVariation instance)
        {
            _playingVariations.Remove(instance);

            Stack<SoundVariation> stack;
            // An instance whose name has no pool entry is destroyed instead of pooled; clones get
            // their template's name in CreateVariationInstance so they match.
            if (_variationPool.TryGetValue(instance.name, out stack))
            {
                stack.Push(instance);
            }
            else
            {
                Destroy(instance);
            }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // Both helpers are rebuilt on each enable, so MaxCountPerFrame and CooldownTime
            // changes apply only then, and counts and cooldown restart.
            _playCountHelper = new PlayCountHelper(MaxCountPerFrame);
            _cooldownHelper = new CooldownHelper(CooldownTime);
        }

        [UsedImplicitly]
        private void Awake()
        {
            _isRegistered = DoctorAudio.RegisterSoundGroup(this);
            if (!_isRegistered)
            {
                return;
            }
            _masterVariationArray =
                GetComponentsInChildren<SoundVariation>(true)
                    .Where(
                        x => x != null && x.GetComponent<AudioSource>() != null && x.GetComponent<AudioSource>().clip != null)
                    .ToArray();
            _masterWeightArray = _masterVariationArray.Select(variation => variation.SelectionWeight).ToArray();
            _masterAvailableArray = _masterVariationArray.Select(variation => true).ToArray();

            foreach (var variation in _masterVariationArray)
            {
                variation.gameObject.SetActive(false);
            }

            // With 1 to 3 variations, each gets 4 prebuilt instances (4 / Min(1, n) is 4 / 1).
            // With 4 or more, each gets 1. With none, the loop below never runs.
            var initialPoolPerVariation = _masterVariationArray.Length < _minPoolSize ? Mathf.CeilToInt(_minPoolSize/(float)Mathf.Min(1, _masterVariationArray.Length)) : 1;
            _variationPool = new Dictionary<string, Stack<SoundVariation>>();
            foreach (var variation in _masterVariationArray)
            {
                _variationPool.Add(variation.name, new Stack<SoundVariation>());
                for (var iii = 0; iii < initialPoolPerVariation; iii++)
                {
                    _variationPool[variation.name].Push(CreateVariationInstance(variation));
                }
            }
            _playingVariations = new List<SoundVariation>();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (_isRegistered)
            {
                DoctorAudio.UnregisterSoundGroup(this);
            }
        }

        private SoundVariation CreateVariationInstance(SoundVariation variation)
        {
            var instance = Instantiate(variation);
            // Renaming drops Unity's "(Clone)" suffix so the instance name matches its pool key.
            instance.gameObject.name = variation.name;
            instance.transform.SetParent(transform, false);
            instance.transform.position = Vector3.zero;
            instance.transform.rotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;
            instance.Initialize(this);
            return instance;
        }

        private SoundVariation GetRandomVariationInstance()
        {
            if (_masterVariationArray == null || _masterVariationArray.Length <= 0)
            {
                if (DoctorAudio.LogFailures)
                {
                    Debugging.DebugMessenger.LogErrorFormat<SoundGroup, string>(this, "[DoctorAudio] SoundGroup {0} has no valid variations!", name);
                }
                return null;
            }
            var randomIndex = GetRandomVariationIndex();
            if (randomIndex < 0)
            {
                return null;
            }

            var variation = _masterVariationArray[randomIndex];
            var pool = _variationPool[variation.name];
            // An empty stack grows on demand: a new clone is pushed and popped at once, and it
            // joins the stack later through Recycle.
            if (pool.Count <= 0)
            {
                if (DoctorAudio.LogFailures)
                {
                    Debugging.DebugMessenger.LogWarningFormat<SoundGroup, string>(
                        this,
                        "[SoundGroup::GetRandomVariationInstance] Not enough instances for sound variation '{0}'",
                        variation.name);
                }
                pool.Push(CreateVariationInstance(variation));
            }

            var variationInstance = pool.Pop();
            _playingVariations.Add(variationInstance);
            return variationInstance;
        }

        private int GetRandomVariationIndex()
        {
            var randomIdx = GetRandomAvailableWeightedIndex(_masterAvailableArray, _masterWeightArray);
            if (randomIdx >= 0)
            {
                // The pick is blocked for the next draw unless repeats are allowed or there is one
                // variation, and then the previous pick is freed. For example, with A, B and C and
                // no repeats: pick B, so B is blocked; the next pick is A or C, after which B is
                // freed and the new pick is blocked.
                _masterAvailableArray[randomIdx] = _allowRepeatVariations || _masterVariationArray.Length <= 1;
            }
            if (_previousIndex >= 0)
            {
                _masterAvailableArray[_previousIndex] = true;
            }
            _previousIndex = randomIdx;
            return randomIdx;
        }

        /// <summary>
        /// Weighted roulette over available entries: a threshold drawn between 0 and the total
        /// available weight is reduced by each available weight until it falls below one.
        /// </summary>
        private static int GetRandomAvailableWeightedIndex(IList<bool> isAvailable, IList<float> weight)
        {
            if (isAvailable.Count != weight.Count)
            {
                throw new ArgumentException("isAvailable list must have the same size as weight list");
            }
            var listSize = isAvailable.Count;

            var totalWeight = 0f;
            for (var jjj = 0; jjj < listSize; ++jjj)
            {
                totalWeight += isAvailable[jjj] ? weight[jjj] : 0;
            }
            var randomWeightThreshold = totalWeight*UnityEngine.Random.value;
            for (var jjj = 0; jjj < listSize; ++jjj)
            {
                if (!isAvailable[jjj])
                {
                    continue;
                }

                var localWeight = weight[jjj];
                // For example, with weights 1, 3 and 2 all available, the total is 6 and
                // Random.value 0.5 gives a threshold of 3. Since 3 ≥ 1, subtracting leaves 2, and
                // 2 < 3 picks index 1.
                if (randomWeightThreshold < localWeight)
                {
                    return jjj;
                }

                randomWeightThreshold -= localWeight;
            }
            // -1 means nothing was picked, for example when every available weight is zero;
            // GetRandomVariationInstance then returns null.
            return -1;
        }
    }
}
