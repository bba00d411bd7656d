// Stand-in for UnityEngine.AnimationClip and AnimationEvent: a clip is a length, a looping flag and the events it fires at given times.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> _events = new List<AnimationEvent>();

		public float length { get; set; } = 1f;
		public bool isLooping { get; set; }

		public void AddEvent(AnimationEvent evt)
		{
			_events.Add(evt);
			_events.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
		public float floatParameter;
		public int intParameter;
		public string stringParameter;
		public Object objectReferenceParameter;
		public AnimatorStateInfo animatorStateInfo { get; internal set; }
		public AnimatorClipInfo animatorClipInfo { get; internal set; }

		internal AnimationEvent Copy() => (AnimationEvent)MemberwiseClone();
	}
}
