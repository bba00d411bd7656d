// Stand-in for UnityEngine.AnimationClip and AnimationEvent: a clip is a length, a looping flag, the events it fires at given times and the property curves it animates.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> _events = new List<AnimationEvent>();
		internal readonly List<(string path, Type type, string property, AnimationCurve curve)> _curves = new List<(string, Type, string, AnimationCurve)>();

		public float length { get; set; } = 1f;
		public bool isLooping { get; set; }

		// A property of a component on the animated object (relativePath "" ) or on a descendant, set from the curve while the clip plays.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) => _curves.Add((relativePath, type, propertyName, curve));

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
