/*
 * Limits how many plays are accepted per rendered frame. The count resets whenever Time.frameCount
 * changes, and CheckPlayCount refuses once the count reaches the maximum; a maximum of zero or
 * less disables the limit.
 */
using UnityEngine;

namespace Branevia.Sound
{
    public class PlayCountHelper
    {
        private readonly int _maxPlayCount;

        private int _lastFramePlayed;

        private int _framePlayCount;

        public PlayCountHelper(int maxPlayCount)
        {
            _maxPlayCount = maxPlayCount;
        }

        public bool CheckPlayCount()
        {
            if (_maxPlayCount <= 0)
            {
                return true;
            }

            if (_lastFramePlayed != Time.frameCount)
            {
                _lastFramePlayed = Time.frameCount;
                _framePlayCount = 0;
            }

            // With a maximum of 2, the third call in one frame returns false.
            if (_framePlayCount >= _maxPlayCount)
            {
                return false;
            }

            _framePlayCount++;
            return true;
        }
    }
}
