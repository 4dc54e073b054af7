/*
 * Exposes PlaySound, which plays the sound group named by GroupName through DoctorAudio.Play2D.
 */
using UnityEngine;

using Branevia.Sound;

namespace Branevia.Plugins.Sound.Test
{
	public class SoundCooldownTest : MonoBehaviour
	{
		public string GroupName;
		
		public void PlaySound()
		{
			DoctorAudio.Play2D(GroupName);
		}
	}
}
