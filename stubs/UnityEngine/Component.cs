// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: component access, enabling (OnEnable/OnDisable), coroutines run by the engine loop.
using System;
using System.Collections;
using UnityEngine.Host;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] GameObject _gameObject;

		public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
		public Transform transform => _gameObject.transform;
		public override string name { get => _gameObject != null ? _gameObject.name : base.name; set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
		public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }

		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool awoken, started, enableCalled;
		bool _enabled = true;

		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				Engine.RefreshEnabled(this);
			}
		}

		public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);
		public void StopAllCoroutines() => Coroutines.Stop(this, c => true);
	}

	// Yield instructions.

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitingFor;
		internal Coroutine parent;
		internal bool done;
		internal int yieldFrame;
		internal float resumeAt;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		/// <summary>
		/// A plain event in this stub, so a handler added after completion never runs; Unity calls
		/// such a handler at once.
		/// </summary>
		public event Action<AsyncOperation> completed;
		internal void Complete()
		{
			progress = 1f;
			isDone = true;
			completed?.Invoke(this);
		}
	}
}
