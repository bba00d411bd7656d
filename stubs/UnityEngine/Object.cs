// Stand-in for UnityEngine.Object and ScriptableObject: destroyed-is-null, Destroy, Instantiate (clone with reference remapping), DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Host;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] readonly int _id = ++_nextId;
		[NonSerialized] string _name = "";

		public virtual string name { get => _name; set => _name = value ?? ""; }

		public int GetInstanceID() => _id;
		public override int GetHashCode() => _id;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		// Destruction.

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			if (t > 0f)
				Engine.DestroyLater(obj, Time.time + t);
			else
				Engine.MarkForDestroy(obj);
		}

		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		/// <summary>
		/// For a child object or a component on one, this stub marks the root of its hierarchy;
		/// Unity instead logs a warning that DontDestroyOnLoad only works for root GameObjects and
		/// does not keep the object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go != null)
				go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		// Instantiation.

		public static Object Instantiate(Object original) => Clone(original, null, null, false);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, false);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, (position, rotation), true);

		static Object Clone(Object original, Transform parent, (Vector3, Quaternion)? pose, bool worldSpace)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component sc ? sc.gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Cloner.CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so)
					Engine.Send(so, "Awake");
				return copy;
			}

			var map = new Dictionary<Object, Object>();
			GameObject clone;
			Engine.Suspended++;
			try
			{
				clone = Cloner.CloneHierarchy(source, map);
				clone.name = source.name + "(Clone)";
				Transform t = clone.transform;
				if (pose.HasValue)
				{
					t.SetParent(parent, false);
					t.position = pose.Value.Item1;
					t.rotation = pose.Value.Item2;
				}
				else if (parent != null)
				{
					t.SetParent(parent, worldSpace);
				}
				Cloner.CopyAllFields(map);
			}
			finally
			{
				Engine.Suspended--;
			}
			Engine.Activate(clone);
			return map[original];
		}

		// Finding.

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault() as Object;
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects)
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed)
						found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Cloner.InitSerializable(so);
			Engine.Send(so, "Awake");
			Engine.Send(so, "OnEnable");
			return so;
		}
	}
}
