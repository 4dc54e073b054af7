/*
 * Rate-limits plays by real time: CheckCooldown accepts a call, recording its time, only if the
 * cooldown has passed since the last accepted one; zero or less disables it.
 */
using UnityEngine;

namespace Branevia.Sound
{
    public class CooldownHelper
    {
        private readonly float _cooldown;

        /// <summary>
        /// Starts at 0, so calls in the first cooldown seconds after startup are refused.
        /// </summary>
        private float _lastTimePlayed;

        public CooldownHelper(float cooldown)
        {
            _cooldown = cooldown;
        }

        public bool CheckCooldown()
        {
            if (_cooldown <= 0)
            {
                return true;
            }

            if (Time.realtimeSinceStartup - _lastTimePlayed < _cooldown)
            {
                return false;
            }

            _lastTimePlayed = Time.realtimeSinceStartup;
            return true;
        }
    }
}
