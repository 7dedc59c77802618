// Stand-in for Unity audio: sources, clips, listener and mixers as value holders; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Host API: settable length in seconds (a blank clip lasts one second).
		public float length { get; set; } = 1f;
	}

	public class AudioListener : Behaviour
	{
		static AudioListener()
		{
			EngineLoop.Resetting += () => volume = 1f;
		}

		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		// Playing from Play until Stop, or until the clip's remaining length has passed (never ends without a clip or when looping).
		public bool isPlaying => playing && (clip == null || loop || Time.time < startTime + clip.length - time);

		public void Play() => PlayDelayed(0f);

		public void PlayDelayed(float delay)
		{
			playing = true;
			startTime = Time.time + delay;
		}

		public void Stop()
		{
			playing = false;
			time = 0f;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; set; }
	}
}
