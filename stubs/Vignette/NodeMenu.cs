// Stand-in for LanleVan.Vignette.VignettitorCore.NodeMenu / NodeMenuAttribute (graph editor: the create-node menu).
using System;
using System.Collections.Generic;
using System.Reflection;
using LanleVan.Vignette.Graph;

namespace LanleVan.Vignette.VignettitorCore
{
	[AttributeUsage (AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
	public class NodeMenuAttribute : Attribute
	{
		public readonly string menuPath;

		public NodeMenuAttribute (string menuPath)
		{
			this.menuPath = menuPath;
		}
	}

	public class NodeMenu
	{
		/// <summary>Menu path to the node class it creates, for every concrete node class in the loaded assemblies.</summary>
		public readonly SortedDictionary<string, Type> items = new SortedDictionary<string, Type> ();

		public NodeMenu ()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies ()) {
				Type[] types;
				try { types = assembly.GetTypes (); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types) {
					if (t == null || t.IsAbstract || !t.IsSubclassOf (typeof (VignetteNode)))
						continue;
					foreach (NodeMenuAttribute attribute in GetAttributesForType (t))
						items[attribute.menuPath] = t;
				}
			}
		}

		protected virtual NodeMenuAttribute[] GetAttributesForType (Type t)
		{
			return (NodeMenuAttribute[])Attribute.GetCustomAttributes (t, typeof (NodeMenuAttribute));
		}

		/// <summary>Preference key of the recent picks (recents are not kept here).</summary>
		protected virtual string RecentsPrefsKey { get { return "Recents_NodeMenu"; } }
	}
}
