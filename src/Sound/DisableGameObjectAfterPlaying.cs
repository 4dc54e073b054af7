/*
 * Deactivates its GameObject after the attached AudioSource has been silent for three LateUpdate
 * calls in a row; enabling the object or the source playing again resets the count.
 */
using UnityEngine;

namespace Branevia.Sound
{
    [RequireComponent(typeof(AudioSource))]
    public class DisableGameObjectAfterPlaying : MonoBehaviour
    {
        AudioSource _source;
        int _framesWithoutPlaying;

        void Awake()
        {
            _source = GetComponent<AudioSource>();
        }

        void OnEnable()
        {
            _framesWithoutPlaying = 0;
        }

        void LateUpdate()
        {
            if (!_source.isPlaying)
            {
                _framesWithoutPlaying++;
                // The third consecutive idle frame is the first where the count exceeds 2.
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
