// Stand-in for UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable through the engine loop), tags, layers, finding.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Host;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfInternal = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool dontDestroyOnLoad;
		[NonSerialized] internal bool wasActive;
		Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool forClone)
		{
			this.name = name;
			Engine.Register(this);
			wasActive &= !forClone;
			Attach(new Transform());
		}

		public Transform transform => _transform;
		/// <summary>
		/// Any string is taken here; Unity throws when a tag is set that is not defined in its tag
		/// manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf => activeSelfInternal;
		public bool activeInHierarchy => !destroyed && !isAsset && activeSelfInternal && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

		public bool CompareTag(string tag) => this.tag == tag;

		public void SetActive(bool value)
		{
			if (activeSelfInternal == value)
				return;
			activeSelfInternal = value;
			Engine.Refresh(this);
		}

		// Components.

		internal void Attach(Component c)
		{
			c.gameObject = this;
			if (c is Transform t)
			{
				_transform = t;
				components.Insert(0, t);
			}
			else
				components.Add(c);
		}

		internal void ReplaceTransform(RectTransform rect)
		{
			Transform old = _transform;
			rect.gameObject = this;
			rect.CopyFrom(old);
			components[components.IndexOf(old)] = rect;
			_transform = rect;
			old.destroyed = true;
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				if (!(_transform is RectTransform))
					ReplaceTransform(new RectTransform());
				return _transform;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
				foreach (Type required in new[] { rc.m_Type0, rc.m_Type1 })
					if (required != null && GetComponent(required) == null)
						AddComponent(required);
			var c = (Component)Activator.CreateInstance(type, true);
			Cloner.InitSerializable(c);
			Attach(c);
			Engine.Added(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => Collect<T>(false, false, true).ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => FirstOf(Collect<T>(true, false, includeInactive));
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(true, false, includeInactive).ToArray();
		public T GetComponentInParent<T>() => FirstOf(Collect<T>(false, true, false));

		static T FirstOf<T>(List<T> list) => list.Count > 0 ? list[0] : default;

		List<T> Collect<T>(bool children, bool parents, bool includeInactive) => Collect(typeof(T), children, parents, includeInactive).ConvertAll(o => (T)o);

		List<object> Collect(Type type, bool children, bool parents, bool includeInactive)
		{
			var found = new List<object>();
			if (includeInactive || activeInHierarchy || isAsset || !(children || parents))
				foreach (Component c in components)
					if (!c.destroyed && type.IsInstanceOfType(c))
						found.Add(c);
			if (children)
				foreach (Transform child in _transform.children)
					found.AddRange(child.gameObject.Collect(type, true, false, includeInactive));
			if (parents && _transform.parent != null)
				found.AddRange(_transform.parent.gameObject.Collect(type, false, true, includeInactive));
			return found;
		}

		// Finding.

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects.FindAll(go => go.activeInHierarchy && go.tag == tag).ToArray();
	}
}
