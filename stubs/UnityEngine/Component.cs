// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: component access, enabling (OnEnable/OnDisable), coroutines and Invoke run by the engine loop.
using System;
using System.Collections;
using System.Collections.Generic;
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
		public bool CompareTag(string tag) => _gameObject.tag == tag;

		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => _gameObject.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _gameObject.GetComponentsInChildren(includeInactive, results);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => _gameObject.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName, object value = null) => _gameObject.SendMessage(methodName, value);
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
		public bool useGUILayout { get; set; } = true;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			Coroutine c = Engine.Send(this, methodName, value) is IEnumerator e ? StartCoroutine(e) : null;
			if (c != null)
				c.methodName = methodName;
			return c;
		}

		public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);
		public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.routine == routine);
		public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);
		public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

		public void Invoke(string methodName, float time) => Coroutines.Invoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Coroutines.Invoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Coroutines.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Coroutines.CancelInvoke(this, methodName);
		public bool IsInvoking(string methodName) => Coroutines.IsInvoking(this, methodName);
	}

	// Yield instructions.

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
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

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float _until;
		public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < _until;
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> _predicate;
		public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting => !_predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> _predicate;
		public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting => _predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
		internal void Complete()
		{
			progress = 1f;
			isDone = true;
			completed?.Invoke(this);
		}
	}
}
