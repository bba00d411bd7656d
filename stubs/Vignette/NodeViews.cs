// Stand-in for the graph editor's node views (LanleVan.Vignette.NodeViews, LanleVan.Framework.Graph.NodeViews.NodeViewAttribute); nothing is drawn.
using System;
using System.Reflection;
using LanleVan.Framework.Graph.NodeViews;
using LanleVan.Vignette.Graph;
using UnityEngine;

namespace LanleVan.Framework.Graph.NodeViews
{
	/// <summary>Registers a view class for a node class (and the node classes derived from it).</summary>
	[AttributeUsage (AttributeTargets.Class)]
	public class NodeViewAttribute : Attribute
	{
		public readonly Type nodeType;

		public NodeViewAttribute (Type nodeType)
		{
			this.nodeType = nodeType;
		}
	}
}

namespace LanleVan.Vignette.NodeViews
{
	public class VignetteNodeView
	{
		public VignetteNode Node { get; set; }

		protected virtual Color DefaultColor { get { return Color.white; } }
		public Color Color { get { return DefaultColor; } }

		public virtual string GetConnectionLabel (int c) { return c.ToString (); }

		public virtual void Draw (Rect rect) { }

		/// <summary>A view for the node: the view registered for its class or nearest base class, else a plain one.</summary>
		public static VignetteNodeView Create (VignetteNode node)
		{
			Type viewType = null;
			for (Type t = node.GetType (); viewType == null && t != typeof (VignetteNode); t = t.BaseType) {
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies ()) {
					Type[] types;
					try { types = assembly.GetTypes (); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type view in types) {
						if (view != null && view.GetCustomAttribute<NodeViewAttribute> () is NodeViewAttribute a && a.nodeType == t)
							viewType = view;
					}
				}
			}
			VignetteNodeView result = viewType == null ? new VignetteNodeView () : (VignetteNodeView)Activator.CreateInstance (viewType);
			result.Node = node;
			return result;
		}
	}
}

namespace LanleVan.Vignette.NodeViews.States
{
	/// <summary>Marks the namespace, which the game's editor code only imports.</summary>
	internal static class NamespaceMarker { }
}

namespace LanleVan.Vignette.Unity.VignettitorRender.UI
{
	/// <summary>Marks the namespace, which the game's editor code only imports.</summary>
	internal static class NamespaceMarker { }
}
