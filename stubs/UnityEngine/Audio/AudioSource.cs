// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener: clips keep their name and length; a source plays nothing but is playing for its clip's length (scaled time) after Play, or until stopped when it loops.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float _length;

		AudioClip() { }

		// Seconds: samples per channel over the sample rate.
		public float length => _length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, _length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		float _volume = 1f;
		[NonSerialized] bool _playing;
		[NonSerialized] float _endTime;

		public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
		public bool isPlaying => _playing && clip != null && (loop || Time.time < _endTime);

		// Only on an enabled source on an active GameObject, as in the engine.
		public void Play()
		{
			if (clip == null || !isActiveAndEnabled)
				return;
			_playing = true;
			_endTime = Time.time + clip.length;
		}

		public void Stop() => _playing = false;

		// One-shots overlay the source's clip and leave isPlaying alone.
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		void OnEnable()
		{
			if (playOnAwake)
				Play();
		}

		void OnDisable() => Stop();
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
