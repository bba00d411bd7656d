// Stand-in for UnityEngine.Animator: parameters, layers and a state machine per layer, stepped once a frame (transitions, StateMachineBehaviour callbacks, clip events).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine.Host;
using State = UnityEngine.RuntimeAnimatorController.State;
using Transition = UnityEngine.RuntimeAnimatorController.Transition;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }

	public class Animator : Behaviour
	{
		RuntimeAnimatorController _controller;
		public bool applyRootMotion;
		/// <summary>UnscaledTime keeps the animator running while timeScale is 0.</summary>
		public AnimatorUpdateMode updateMode;

		// Per-instance state, built from the controller on first use and dropped when disabled (Unity resets an animator then).
		[NonSerialized] LayerState[] _layers;
		[NonSerialized] float[] _values;
		[NonSerialized] Dictionary<State, StateMachineBehaviour[]> _behaviours;

		sealed class LayerState
		{
			public State state, pending;
			public float time, pendingTime, weight;
			public bool entered;
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => _controller;
			set { _controller = value; _layers = null; }
		}

		void OnDisable() => _layers = null;

		LayerState[] Layers()
		{
			if (_layers != null)
				return _layers;
			List<AnimatorControllerParameter> ps = _controller?.parameters ?? new List<AnimatorControllerParameter>();
			_values = ps.ConvertAll(p => p.type == AnimatorControllerParameterType.Float ? p.defaultFloat : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : p.defaultBool ? 1f : 0f).ToArray();
			_behaviours = new Dictionary<State, StateMachineBehaviour[]>();
			return _layers = (_controller?.layers ?? new List<RuntimeAnimatorController.Layer>()).ConvertAll(l => new LayerState { state = l.defaultState, weight = l.defaultWeight }).ToArray();
		}

		// Parameters.

		int Param(string name, int hash)
		{
			if (_controller == null)
			{
				Debug.LogWarning("Animator is not playing an AnimatorController");
				return -1;
			}
			Layers();
			int i = _controller.parameters.FindIndex(p => name != null ? p.name == name : p.nameHash == hash);
			if (i < 0)
				Debug.LogWarning("Parameter '" + (name ?? "Hash " + hash) + "' does not exist.");
			return i;
		}

		float Get(string name) { int i = Param(name, 0); return i < 0 ? 0f : _values[i]; }
		void Set(string name, int hash, float value) { int i = Param(name, hash); if (i >= 0) _values[i] = value; }

		public bool GetBool(string name) => Get(name) != 0f;
		public float GetFloat(string name) => Get(name);
		public void SetBool(string name, bool value) => Set(name, 0, value ? 1f : 0f);
		public void SetFloat(string name, float value) => Set(name, 0, value);
		public void SetInteger(string name, int value) => Set(name, 0, value);
		public void SetTrigger(string name) => Set(name, 0, 1f);
		public void SetTrigger(int id) => Set(null, id, 1f);
		public void ResetTrigger(string name) => Set(name, 0, 0f);

		public static int StringToHash(string name)
		{
			// CRC-32 of the UTF-8 bytes, as the engine hashes names.
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1u)));
			}
			return (int)~crc;
		}

		// Layers and states.

		public int layerCount => Layers().Length;
		public string GetLayerName(int layerIndex) => _controller.layers[layerIndex].name;
		public int GetLayerIndex(string layerName) => _controller == null ? -1 : _controller.layers.FindIndex(l => l.name == layerName);
		public float GetLayerWeight(int layerIndex) => Layers()[layerIndex].weight;
		public void SetLayerWeight(int layerIndex, float weight) => Layers()[layerIndex].weight = weight;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerState[] layers = Layers();
			return layerIndex < layers.Length ? Info(layers[layerIndex]) : default;
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			LayerState[] layers = Layers();
			AnimationClip clip = layerIndex < layers.Length ? layers[layerIndex].state?.clip : null;
			return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip, weight = 1f } };
		}

		static AnimatorStateInfo Info(LayerState l)
		{
			if (l.state == null)
				return default;
			float length = l.state.length;
			return new AnimatorStateInfo
			{
				fullPathHash = l.state.fullPathHash,
				shortNameHash = l.state.shortNameHash,
				normalizedTime = length > 0f ? l.time / length : 1f,
				length = length,
			};
		}

		/// <summary>Switches to the state at the next animator step, as the engine does; there is no blending.</summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			LayerState[] layers = Layers();
			for (int i = 0; i < layers.Length; i++)
			{
				State state = layer < 0 || layer == i ? _controller.layers[i].states.Find(s => s.name == stateName || _controller.layers[i].name + "." + s.name == stateName) : null;
				if (state != null)
				{
					layers[i].pending = state;
					layers[i].pendingTime = float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset;
					return;
				}
			}
			Debug.LogWarning("Animator.GotoState: State could not be found");
		}

		// The step.

		internal static void StepAll(float deltaTime)
		{
			foreach (GameObject go in Engine.SceneObjects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is Animator a && !a.destroyed && a.isActiveAndEnabled && a._controller != null)
						a.Step(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : deltaTime);
		}

		void Step(float deltaTime)
		{
			LayerState[] layers = Layers();
			for (int i = 0; i < layers.Length && _layers == layers; i++)
			{
				LayerState l = layers[i];
				if (l.state == null)
					continue;
				if (!l.entered)
				{
					l.entered = true;
					Callbacks(i, l, true);
				}
				if (l.pending != null)
				{
					State next = l.pending;
					l.pending = null;
					Switch(i, l, next, l.pendingTime * next.length);
				}
				else if (FindTransition(i, l) is Transition t)
				{
					foreach (var c in t.conditions)
					{
						int p = _controller.parameters.FindIndex(x => x.name == c.parameter);
						if (_controller.parameters[p].type == AnimatorControllerParameterType.Trigger)
							_values[p] = 0f;
					}
					// The switch is instant whatever the transition's duration. Unity blends from
					// the old state into the new one over that duration.
					Switch(i, l, t.destination, 0f);
				}
				float from = l.time;
				l.time += deltaTime;
				FireEvents(l, from);
				ApplyCurves(l);
			}
		}

		// Writes the animated properties of the state's clip at its current time.
		void ApplyCurves(LayerState l)
		{
			AnimationClip clip = l.state.clip;
			if (clip == null)
				return;
			float time = clip.isLooping && clip.length > 0f ? l.time % clip.length : Mathf.Min(l.time, clip.length);
			foreach (var (path, type, property, curve) in clip._curves)
			{
				Transform target = path.Length == 0 ? transform : transform.Find(path);
				Component component = target != null ? target.GetComponent(type) : null;
				System.Reflection.PropertyInfo info = type.GetProperty(property);
				if (component == null || info == null)
					continue;
				float value = curve.Evaluate(time);
				object boxed = info.PropertyType == typeof(bool) ? value > 0.5f : info.PropertyType == typeof(int) ? (object)Mathf.RoundToInt(value) : value;
				// Layer weight plays no part here: each layer writes its curve values outright, so
				// a later layer overwrites an earlier one. Unity blends layers by weight.
				info.SetValue(component, boxed);
			}
		}

		Transition FindTransition(int layerIndex, LayerState l)
		{
			float normalizedTime = Info(l).normalizedTime;
			foreach (List<Transition> list in new[] { _controller.layers[layerIndex].anyStateTransitions, l.state.transitions })
				foreach (Transition t in list)
					if ((t.canTransitionToSelf || t.destination != l.state) && (!t.hasExitTime || normalizedTime >= t.exitTime) && t.conditions.TrueForAll(Holds))
						return t;
			return null;
		}

		bool Holds((AnimatorConditionMode mode, float threshold, string parameter) c)
		{
			int p = _controller.parameters.FindIndex(x => x.name == c.parameter);
			if (p < 0)
				return false;
			float v = _values[p];
			switch (c.mode)
			{
				case AnimatorConditionMode.If: return v != 0f;
				case AnimatorConditionMode.IfNot: return v == 0f;
				case AnimatorConditionMode.Greater: return v > c.threshold;
				case AnimatorConditionMode.Less: return v < c.threshold;
				case AnimatorConditionMode.Equals: return v == c.threshold;
				default: return v != c.threshold;
			}
		}

		void Switch(int layerIndex, LayerState l, State next, float time)
		{
			Callbacks(layerIndex, l, false);
			l.state = next;
			l.time = time;
			Callbacks(layerIndex, l, true);
		}

		/// <summary>
		/// Only OnStateEnter and OnStateExit are ever called here. Unity also calls OnStateUpdate
		/// on each frame the state is active.
		/// </summary>
		void Callbacks(int layerIndex, LayerState l, bool enter)
		{
			if (!_behaviours.TryGetValue(l.state, out StateMachineBehaviour[] behaviours))
				_behaviours[l.state] = behaviours = l.state.behaviours.ConvertAll(b => Instantiate(b)).ToArray();
			AnimatorStateInfo info = Info(l);
			foreach (StateMachineBehaviour b in behaviours)
			{
				try
				{
					if (enter)
						b.OnStateEnter(this, info, layerIndex);
					else
						b.OnStateExit(this, info, layerIndex);
				}
				catch (Exception e)
				{
					Engine.Exceptions.Add(e);
					Debug.LogException(e);
				}
			}
		}

		// Events whose time falls in [from, l.time), on every loop of a looping clip.
		void FireEvents(LayerState l, float from)
		{
			AnimationClip clip = l.state.clip;
			if (clip == null || clip.length <= 0f)
				return;
			int first = clip.isLooping ? (int)(from / clip.length) : 0;
			int last = clip.isLooping ? (int)(l.time / clip.length) : 0;
			for (int loop = first; loop <= last; loop++)
			{
				foreach (AnimationEvent e in clip._events.ToArray())
				{
					float at = loop * clip.length + e.time;
					if (at >= from && at < l.time)
						Send(e, Info(l), clip);
				}
			}
		}

		void Send(AnimationEvent source, AnimatorStateInfo info, AnimationClip clip)
		{
			AnimationEvent e = source.Copy();
			e.animatorStateInfo = info;
			e.animatorClipInfo = new AnimatorClipInfo { clip = clip, weight = 1f };
			bool received = false;
			foreach (Component c in gameObject.components.ToArray())
			{
				MethodInfo[] methods = c is MonoBehaviour && !c.destroyed ? Engine.Methods(c.GetType(), e.functionName) : new MethodInfo[0];
				if (methods.Length == 0)
					continue;
				received = true;
				ParameterInfo[] ps = methods[0].GetParameters();
				Type type = ps.Length == 1 ? ps[0].ParameterType : null;
				object arg = type == null ? null
					: type == typeof(AnimationEvent) ? e
					: type == typeof(float) ? e.floatParameter
					: type == typeof(int) ? e.intParameter
					: type == typeof(string) ? e.stringParameter
					: type.IsInstanceOfType(e.objectReferenceParameter) ? e.objectReferenceParameter : (object)null;
				Engine.Invoke(c, methods[0], arg);
			}
			if (!received)
				Debug.LogError("'" + name + "' AnimationEvent '" + e.functionName + "' on animation '" + clip.name + "' has no receiver! Are you missing a component?");
		}
	}
}
