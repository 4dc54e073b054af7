// A plain stand-in for the game engine, not the engine: audio clips, sources and the listener's mix.
using System;
using System.Linq;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float[] _data;

		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return samples / (float)frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, _data = new float[lengthSamples * channels] };
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			Array.Copy(data, 0, _data, offsetSamples * channels, Math.Min(data.Length, _data.Length - offsetSamples * channels));
			return true;
		}

		internal float Sample(int index, int channel) { return index >= 0 && index < samples ? _data[index * channels + Math.Min(channel, channels - 1)] : 0f; }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] bool m_IgnoreListenerPause;
		float _delay;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Math.Max(0f, Math.Min(1f, value)); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool ignoreListenerPause { get { return m_IgnoreListenerPause; } set { m_IgnoreListenerPause = value; } }
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			if (!isActiveAndEnabled || clip == null) return;
			time = 0f;
			_delay = delay;
			isPlaying = true;
		}

		public void Stop() { isPlaying = false; }

		internal override void EngineEnabled() { if (playOnAwake) Play(); }
		internal override void EngineDisabled() { Stop(); }

		internal void Advance(float deltaTime)
		{
			if (!isPlaying) return;
			if (_delay > 0f)
			{
				_delay -= deltaTime;
				if (_delay > 0f) return;
				deltaTime = -_delay;
				_delay = 0f;
			}
			time += deltaTime * pitch;
			if (time < clip.length) return;
			if (loop) time %= clip.length;
			else Stop();
		}

		internal float Sample(int offset, int channel)
		{
			if (!isPlaying || _delay > 0f) return 0f;
			var index = (int)(time * clip.frequency) + offset;
			if (loop) index %= clip.samples;
			return clip.Sample(index, channel) * volume;
		}
	}

	public class AudioListener : Behaviour
	{
		public static void GetOutputData(float[] samples, int channel)
		{
			var sources = Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<AudioSource>()).Where(s => s.isActiveAndEnabled).ToList();
			// The output is the plain sum of every active source's samples for the channel, with
			// no panning, 3D attenuation or mixer, and it comes even with no AudioListener
			// present; Unity returns the listener's actual mix.
			for (var i = 0; i < samples.Length; i++) samples[i] = sources.Sum(s => s.Sample(i, channel));
		}
	}
}
