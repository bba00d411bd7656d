// Stand-in for UnityEngine.RuntimeAnimatorController and AnimatorControllerParameter: the controller asset, which the start defines in code (parameters, layers, states, transitions).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	// The editor's condition modes, as the controller's transitions use them.
	public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6 }

	public class AnimatorControllerParameter
	{
		public string name;
		public AnimatorControllerParameterType type;
		public float defaultFloat;
		public int defaultInt;
		public bool defaultBool;
		public int nameHash => Animator.StringToHash(name);
	}

	/// <summary>
	/// A controller asset. Shared by every Animator that plays it; nothing here changes at run time.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
		public List<Layer> layers = new List<Layer>();

		public RuntimeAnimatorController(string name) { this.name = name; }

		public AnimatorControllerParameter AddParameter(string name, AnimatorControllerParameterType type)
		{
			var p = new AnimatorControllerParameter { name = name, type = type };
			parameters.Add(p);
			return p;
		}

		public Layer AddLayer(string name, float defaultWeight = 1f)
		{
			var layer = new Layer(name) { defaultWeight = defaultWeight };
			layers.Add(layer);
			return layer;
		}

		public sealed class Layer
		{
			public readonly string name;
			public float defaultWeight = 1f;
			public readonly List<State> states = new List<State>();
			public readonly List<Transition> anyStateTransitions = new List<Transition>();
			/// <summary>The state the layer starts in: the first one added, unless set.</summary>
			public State defaultState;

			internal Layer(string name) { this.name = name; }

			/// <summary>Adds a state that plays a new clip of the state's name, length and looping.</summary>
			public State AddState(string name, float length = 1f, bool loop = false)
			{
				var state = new State(this.name, name) { clip = new AnimationClip { name = name, length = length, isLooping = loop } };
				states.Add(state);
				defaultState = defaultState ?? state;
				return state;
			}
		}

		public sealed class State
		{
			public readonly string name;
			/// <summary>The clip this state plays (its length, looping and events); states may share one.</summary>
			public AnimationClip clip;
			public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
			public readonly List<Transition> transitions = new List<Transition>();
			internal readonly int fullPathHash, shortNameHash;

			internal State(string layerName, string name)
			{
				this.name = name;
				fullPathHash = Animator.StringToHash(layerName + "." + name);
				shortNameHash = Animator.StringToHash(name);
			}

			public float length => clip != null ? clip.length : 1f;

			public Transition AddTransition(State destination)
			{
				var t = new Transition { destination = destination };
				transitions.Add(t);
				return t;
			}
		}

		/// <summary>
		/// Fires, switching at once, when all its conditions hold and (with hasExitTime) the state's
		/// normalized time has reached exitTime. Trigger parameters in its conditions are consumed.
		/// </summary>
		public sealed class Transition
		{
			public State destination;
			public bool hasExitTime;
			public float exitTime;
			public bool canTransitionToSelf = true;
			public readonly List<(AnimatorConditionMode mode, float threshold, string parameter)> conditions = new List<(AnimatorConditionMode, float, string)>();

			public Transition AddCondition(AnimatorConditionMode mode, float threshold, string parameter)
			{
				conditions.Add((mode, threshold, parameter));
				return this;
			}

			public Transition ExitTime(float normalizedTime)
			{
				hasExitTime = true;
				exitTime = normalizedTime;
				return this;
			}
		}
	}
}
