// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T0>): persistent listeners as a saved scene holds them (target + method name, optional static argument), copied by Instantiate with remapped targets.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Host;

namespace UnityEngine.Events
{
	public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public PersistentListenerMode mode;
		public Object objectArgument;
		public int intArgument;
		public float floatArgument;
		public string stringArgument;
		public bool boolArgument;

		internal object Argument => mode switch
		{
			PersistentListenerMode.Object => objectArgument,
			PersistentListenerMode.Int => intArgument,
			PersistentListenerMode.Float => floatArgument,
			PersistentListenerMode.String => stringArgument,
			PersistentListenerMode.Bool => boolArgument,
			_ => null,
		};
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		// The parameter types of Invoke.
		internal abstract Type[] ParameterTypes { get; }

		// As the editor wires a listener: without an argument the method takes the event's parameters (or none);
		// with one (int, float, string, bool or an Object) it is called with that fixed value.
		public void AddPersistentListener(Object target, string methodName) => AddPersistentListener(target, methodName, null);

		public void AddPersistentListener(Object target, string methodName, object argument)
		{
			var call = new PersistentCall { target = target, methodName = methodName };
			switch (argument)
			{
				case null:
					call.mode = Find(target.GetType(), methodName, ParameterTypes) != null ? PersistentListenerMode.EventDefined : PersistentListenerMode.Void;
					break;
				case Object o: call.mode = PersistentListenerMode.Object; call.objectArgument = o; break;
				case int i: call.mode = PersistentListenerMode.Int; call.intArgument = i; break;
				case float f: call.mode = PersistentListenerMode.Float; call.floatArgument = f; break;
				case string s: call.mode = PersistentListenerMode.String; call.stringArgument = s; break;
				case bool b: call.mode = PersistentListenerMode.Bool; call.boolArgument = b; break;
				default: throw new ArgumentException("Unsupported persistent argument type " + argument.GetType());
			}
			m_PersistentCalls.Add(call);
		}

		/// <summary>
		/// Only persistent calls run, since this event has no AddListener or RemoveListener.
		/// Unity's Invoke also calls the listeners added at runtime.
		/// </summary>
		internal void InvokePersistent(object arg0)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.target == null)
					continue;
				object argument = call.Argument;
				Type[] types = call.mode == PersistentListenerMode.EventDefined ? ParameterTypes
					: call.mode == PersistentListenerMode.Void ? Type.EmptyTypes
					: new[] { argument?.GetType() ?? typeof(Object) };
				MethodInfo method = Find(call.target.GetType(), call.methodName, types);
				if (method == null)
				{
					Debug.LogWarning($"Persistent listener {call.target.GetType().Name}.{call.methodName} not found.");
					continue;
				}
				Engine.Invoke(call.target, method, call.mode == PersistentListenerMode.EventDefined ? arg0 : argument);
			}
		}

		static MethodInfo Find(Type type, string name, Type[] types)
		{
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length != types.Length)
						continue;
					bool fits = true;
					for (int i = 0; i < ps.Length; i++)
						fits &= ps[i].ParameterType.IsAssignableFrom(types[i]);
					if (fits)
						return m;
				}
			return null;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		internal override Type[] ParameterTypes => Type.EmptyTypes;
		public void Invoke() => InvokePersistent(null);
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		internal override Type[] ParameterTypes => new[] { typeof(T0) };
		public void Invoke(T0 arg0) => InvokePersistent(arg0);
	}
}
