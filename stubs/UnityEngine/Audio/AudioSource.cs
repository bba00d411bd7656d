// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener: clips keep their name and length; a source plays nothing but is playing for its clip's length (scaled time) after Play, or until stopped when it loops; one-shots sound for their clip's length beside it.
using System;
using System.Collections.Generic;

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
		[NonSerialized] List<(AudioClip clip, float end)> _oneShots = new List<(AudioClip, float)>();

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
		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null && isActiveAndEnabled)
				_oneShots.Add((clip, Time.time + clip.length));
		}

		// Host: the clips sounding now, the source's own clip first, then the one-shots.
		internal List<AudioClip> Sounding()
		{
			_oneShots.RemoveAll(s => Time.time >= s.end);
			var clips = new List<AudioClip>();
			if (isPlaying)
				clips.Add(clip);
			foreach (var (shot, _) in _oneShots)
				clips.Add(shot);
			return clips;
		}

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
