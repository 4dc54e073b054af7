/*
 * Estimates current output loudness in decibels as 20·log10 of the RMS of 64 samples read from
 * channel 0 of the listener output into a shared buffer; pure silence gives negative infinity.
 */
using UnityEngine;

namespace Branevia.Sound
{
    public static class SoundLevelReader
    {
        private static readonly float[] Buffer = new float[64];

        public static float GetCurrentOutputLevelDb()
        {
            AudioListener.GetOutputData(Buffer, 0);
            var analyzedLevel = 0f;
            for (var iii = 0; iii < Buffer.Length; ++iii)
            {
                analyzedLevel += Buffer[iii]*Buffer[iii];
            }
            analyzedLevel /= Buffer.Length;
            return 20f*Mathf.Log10(Mathf.Sqrt(analyzedLevel));
        }
    }
}
