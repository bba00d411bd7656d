// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerSnapshot: a mixer knows its snapshots and the one last transitioned to; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly List<AudioMixerSnapshot> _snapshots = new List<AudioMixerSnapshot>();

		// Host: the start makes a mixer with its snapshots; the first is the one in effect.
		public AudioMixer(string name, params string[] snapshots)
		{
			this.name = name;
			foreach (string s in snapshots)
				_snapshots.Add(new AudioMixerSnapshot(this, s));
			currentSnapshot = _snapshots.Count > 0 ? _snapshots[0] : null;
		}

		// Host: the snapshot last transitioned to.
		public AudioMixerSnapshot currentSnapshot { get; internal set; }

		public AudioMixerSnapshot FindSnapshot(string name) => _snapshots.Find(s => s.name == name);
	}

	public class AudioMixerSnapshot : Object
	{
		internal AudioMixerSnapshot(AudioMixer mixer, string name)
		{
			audioMixer = mixer;
			this.name = name;
		}

		public AudioMixer audioMixer { get; }

		public void TransitionTo(float timeToReach) => audioMixer.currentSnapshot = this;
	}
}
