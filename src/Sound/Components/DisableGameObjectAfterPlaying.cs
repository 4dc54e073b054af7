/*
 * Deactivates its GameObject once the attached AudioSource has stopped playing for three
 * LateUpdate calls in a row; the counter resets on every enable and whenever the source plays
 * again.
 */
using UnityEngine;

namespace Branevia.Sound.Components
{
    [RequireComponent(typeof(AudioSource))]
    public class DisableGameObjectAfterPlaying : MonoBehaviour
    {
        private AudioSource _source;
        private int _framesWithoutPlaying;

        public void Awake()
        {
            _source = GetComponent<AudioSource>();
        }

        public void OnEnable()
        {
            _framesWithoutPlaying = 0;
        }

        public void LateUpdate()
        {
            if (!_source.isPlaying)
            {
                _framesWithoutPlaying++;
                // Counts 1, 2, 3: deactivation happens on the third idle frame in a row.
                if (_framesWithoutPlaying > 2)
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                _framesWithoutPlaying = 0;
            }
        }
    }
}
