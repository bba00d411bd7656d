// Stand-in for the engine's serializer as Instantiate uses it: clones a GameObject hierarchy and copies serialized fields, pointing references inside the hierarchy at their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Host
{
	internal static class Cloner
	{
		static readonly Assembly EngineAssembly = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		public static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name, true);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.isStatic = source.isStatic;
			clone.activeSelfInternal = source.activeSelf;
			map[source] = clone;

			Transform st = source.transform;
			if (st is RectTransform && !(clone.transform is RectTransform))
				clone.ReplaceTransform(new RectTransform());
			map[st] = clone.transform;
			clone.transform.localPosition = st.localPosition;
			clone.transform.localRotation = st.localRotation;
			clone.transform.localScale = st.localScale;

			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.Attach(copy);
				map[c] = copy;
			}

			foreach (Transform child in st.children)
			{
				GameObject childClone = CloneHierarchy(child.gameObject, map);
				childClone.transform.SetParent(clone.transform, false);
			}
			return clone;
		}

		// The engine's serializer never leaves a serialized array, list or serializable class null.
		public static void InitSerializable(object target)
		{
			if (target.GetType().Assembly == EngineAssembly)
				return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(target) != null || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType)
					continue;
				if (t.IsArray)
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					f.SetValue(target, Activator.CreateInstance(t, true));
			}
		}

		public static void CopyAllFields(Dictionary<Object, Object> map)
		{
			foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
		}

		public static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map));
		}

		// Unity's rules: public or [SerializeField] fields of serializable types, never static, const, readonly
		// or [NonSerialized]. Stand-in classes keep their whole state (what the engine would serialize).
		static FieldInfo[] Fields(Type type)
		{
			if (_fields.TryGetValue(type, out FieldInfo[] cached))
				return cached;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized)
						continue;
					bool engineOwn = t.Assembly == EngineAssembly;
					if (!engineOwn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					if (!Serializable(f.FieldType))
						continue;
					list.Add(f);
				}
			}
			return _fields[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			// Array and list element types are checked recursively, so this accepts
			// multidimensional arrays, jagged arrays and lists of lists or arrays, unlike Unity,
			// which does not serialize these nested or multilevel types.
			if (t.IsArray)
				return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object))
				return false;
			return t.Assembly == EngineAssembly || t.IsSerializable;
		}

		static object Copy(object value, Type declared, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _:
					return value;
				case Array array:
				{
					Type element = array.GetType().GetElementType();
					Array copy = Array.CreateInstance(element, array.Length);
					for (int i = 0; i < array.Length; i++)
						copy.SetValue(Copy(array.GetValue(i), element, map), i);
					return copy;
				}
			}
			Type type = value.GetType();
			if (type.IsValueType || typeof(Delegate).IsAssignableFrom(type))
				return value;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(type);
				Type element = type.GetGenericArguments()[0];
				foreach (object item in (IList)value)
					copy.Add(Copy(item, element, map));
				return copy;
			}
			if (!Serializable(type) || type.IsGenericType && type.Assembly != EngineAssembly)
				return value;
			object clone = Activator.CreateInstance(type, true);
			CopyFields(value, clone, map);
			return clone;
		}
	}
}
