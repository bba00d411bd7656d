// Stand-in for the engine's player loop and scene manager: the host (start/) registers scenes and resources, loads a scene and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Host
{
	public static class Engine
	{
		internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
		static readonly List<Object> _pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> _delayedDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();
		static int _assetDepth;
		static bool _loading;
		internal static int Suspended;
		static string _pendingScene;
		static AsyncOperation _pendingLoad;

		public static string LoadedScene { get; private set; } = "";
		public static readonly List<Exception> Exceptions = new List<Exception>();

		// Host API.

		public static void RegisterScene(string name, Action builder) => _scenes[name] = builder;
		public static void RegisterResource(string path, Object asset) => Resources[path] = asset;

		/// <summary>Objects created inside the returned scope are assets (prefabs): no lifecycle, not in the scene.</summary>
		public static IDisposable AssetScope()
		{
			_assetDepth++;
			return new Scope(() => _assetDepth--);
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject go in SceneObjects.ToArray())
				if (go.transform.parent == null && !go.dontDestroyOnLoad)
					DestroyNow(go);
			LoadedScene = name;
			_loading = true;
			try
			{
				_scenes[name]();
			}
			finally
			{
				_loading = false;
			}
			foreach (GameObject go in SceneObjects.ToArray())
				if (go.transform.parent == null)
					Refresh(go);
			foreach (MonoBehaviour b in Behaviours())
				if (b.isActiveAndEnabled)
					Send(b, "OnLevelWasLoaded", 0);
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			// The scene is built all at once at the start of the next Frame call, and the
			// operation completes then, unlike Unity, which loads in the background over several
			// frames.
			_pendingScene = name;
			return _pendingLoad = new AsyncOperation();
		}

		/// <summary>Destroys everything, including objects kept across loads, and clears the engine's state.</summary>
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects.ToArray())
				if (go.transform.parent == null)
					DestroyNow(go);
			_pendingDestroy.Clear();
			_delayedDestroy.Clear();
			_pendingScene = null;
			_pendingLoad = null;
			Exceptions.Clear();
			Time.Reset();
			Input.Reset();
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
				Frame();
		}

		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			if (_pendingLoad != null)
			{
				AsyncOperation op = _pendingLoad;
				_pendingLoad = null;
				LoadScene(_pendingScene);
				op.Complete();
			}

			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.awoken && !b.started && b.isActiveAndEnabled && !b.destroyed)
				{
					b.started = true;
					if (Send(b, "Start") is IEnumerator routine)
						Coroutines.Start(b, routine);
				}
			}

			// FixedUpdate runs at most once per frame, and physics steps by the frame's deltaTime,
			// unlike Unity, which runs fixed steps of Time.fixedDeltaTime, zero or several times
			// per frame.
			if (Time.deltaTime > 0f)
			{
				Call("FixedUpdate");
				Physics.Step(Time.deltaTime);
				Coroutines.Run(Coroutines.Phase.Fixed);
			}
			Call("Update");
			Coroutines.Run(Coroutines.Phase.Update);
			foreach (var pair in _delayedDestroy.ToArray())
			{
				if (Time.time >= pair.Value)
				{
					_delayedDestroy.Remove(pair);
					MarkForDestroy(pair.Key);
				}
			}
			Animator.StepAll(Time.deltaTime);
			Call("LateUpdate");
			EventSystems.EventSystem.StepCurrent();
			Camera.RenderAll();
			GUI.RunPass();
			Coroutines.Run(Coroutines.Phase.EndOfFrame);

			// Objects marked for destruction go only here, after rendering, GUI and end-of-frame
			// coroutines, unlike Unity, which destroys them after the current Update loop but
			// before rendering.
			foreach (Object o in _pendingDestroy.ToArray())
				DestroyNow(o);
			_pendingDestroy.Clear();
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
					Send(b, message);
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects.ToArray())
				foreach (Component c in go.components)
					if (c is MonoBehaviour b)
						list.Add(b);
			return list;
		}

		// Lifecycle.

		internal static void Register(GameObject go)
		{
			if (_assetDepth > 0)
			{
				go.isAsset = true;
				return;
			}
			SceneObjects.Add(go);
			go.wasActive = !_loading;
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.wasActive && c.gameObject.activeInHierarchy && Suspended == 0)
				Wake(c);
		}

		static void Wake(Component c)
		{
			if (!(c is Behaviour b) || c.destroyed)
				return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.enableCalled && b.gameObject.wasActive)
			{
				b.enableCalled = true;
				Send(b, "OnEnable");
			}
		}

		internal static void Activate(GameObject root) => Refresh(root);
		internal static void Reparented(GameObject go) => Refresh(go);

		internal static void Refresh(GameObject go)
		{
			if (_loading || Suspended > 0 || go.isAsset || go.destroyed)
				return;
			bool active = go.activeInHierarchy;
			if (active && !go.wasActive)
			{
				go.wasActive = true;
				foreach (Component c in go.components.ToArray())
					Wake(c);
			}
			else if (!active && go.wasActive)
			{
				go.wasActive = false;
				foreach (Component c in go.components.ToArray())
				{
					if (c is Behaviour b && b.enableCalled)
					{
						b.enableCalled = false;
						Send(b, "OnDisable");
					}
					if (c is MonoBehaviour mb)
						Coroutines.Stop(mb, _ => true);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			if (!b.awoken || !b.gameObject.wasActive || b.destroyed)
				return;
			if (b.enabled && !b.enableCalled)
			{
				b.enableCalled = true;
				Send(b, "OnEnable");
			}
			else if (!b.enabled && b.enableCalled)
			{
				b.enableCalled = false;
				Send(b, "OnDisable");
			}
		}

		// Destruction.

		internal static void MarkForDestroy(Object o)
		{
			if (!_pendingDestroy.Contains(o))
				_pendingDestroy.Add(o);
		}

		internal static void DestroyLater(Object o, float time) => _delayedDestroy.Add(new KeyValuePair<Object, float>(o, time));

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed)
				return;
			switch (o)
			{
				case GameObject go:
					foreach (Transform child in go.transform.children.ToArray())
						DestroyNow(child.gameObject);
					foreach (Component c in go.components.ToArray())
						DestroyComponent(c);
					go.transform._parent?.children.Remove(go.transform);
					go.transform._parent = null;
					SceneObjects.Remove(go);
					break;
				case Transform t:
					DestroyNow(t.gameObject);
					return;
				case Component c:
					DestroyComponent(c);
					c.gameObject.components.Remove(c);
					break;
				case ScriptableObject so:
					Send(so, "OnDestroy");
					break;
			}
			o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				if (b.enableCalled)
				{
					b.enableCalled = false;
					Send(b, "OnDisable");
				}
				if (b.awoken)
					Send(b, "OnDestroy");
			}
			if (c is MonoBehaviour mb)
				Coroutines.Stop(mb, _ => true);
			c.destroyed = true;
		}

		// Messages, found by name, private or public, inherited.

		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (_methods.TryGetValue((type, name), out MethodInfo[] found))
				return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && list.Count == 0; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
						list.Add(m);
			return _methods[(type, name)] = list.ToArray();
		}

		internal static object Send(object target, string name, object arg = null)
		{
			MethodInfo[] methods = Methods(target.GetType(), name);
			if (methods.Length == 0)
				return null;
			MethodInfo method = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg))
					return Invoke(target, m, arg);
				if (ps.Length == 0 || method == null)
					method = m;
			}
			ParameterInfo[] parameters = method.GetParameters();
			// A message method whose one parameter does not fit arg still runs, and gets the
			// default of its parameter type, unlike Unity, which reports an error for Update,
			// Start and similar messages declared with a parameter.
			object value = parameters.Length == 0 ? null : parameters[0].ParameterType.IsValueType ? Activator.CreateInstance(parameters[0].ParameterType) : null;
			return Invoke(target, method, parameters.Length == 0 ? null : value);
		}

		internal static object Invoke(object target, MethodInfo method, object arg)
		{
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Exceptions.Add(e.InnerException);
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		sealed class Scope : IDisposable
		{
			readonly Action _end;
			public Scope(Action end) { _end = end; }
			public void Dispose() => _end();
		}
	}
}
