// Stand-in for LanleVan.Vignette.VignettitorCore (graph editor: Vignettitor, its data controller and states). The editor window is not rebuilt.
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.VignettitorCore.States;
using UnityEngine;

namespace LanleVan.Vignette.VignettitorCore
{
	/// <summary>Editor-side data of a graph (nothing is kept here).</summary>
	public class VignettitorDataController { }

	public class Vignettitor
	{
		protected VignetteGraph head;
		protected VignettitorDataController dataController;
		/// <summary>The editor's current state.</summary>
		public VignettitorState state;

		public Vignettitor (VignetteGraph head, VignettitorDataController dataController)
		{
			this.head = head;
			this.dataController = dataController;
		}

		/// <summary>Enters the state that creates a node hanging from output `output` of node `source`.</summary>
		public virtual void EnterCreateNodeState (int source, int output, Vector2 position)
		{
			NewNodeState state = new NewNodeState (this);
			state.parent = source;
			state.OutputIndex = output;
			state.position = position;
			this.state = state;
		}

		/// <summary>Draws the command window's buttons (the base editor adds none here).</summary>
		public virtual void DrawCommands (int id) { }
	}
}

namespace LanleVan.Vignette.VignettitorCore.States
{
	public abstract class VignettitorState
	{
		protected readonly Vignettitor renderer;

		protected VignettitorState (Vignettitor renderer)
		{
			this.renderer = renderer;
		}
	}

	public class NewNodeState : VignettitorState
	{
		/// <summary>NodeID of the node the new node hangs from, its output, and where it was asked for.</summary>
		public int parent;
		public int OutputIndex;
		public Vector2 position;
		public NodeMenu nodeMenu;

		public NewNodeState (Vignettitor renderer) : base (renderer)
		{
			CreateNodeMenu ();
		}

		protected virtual void CreateNodeMenu ()
		{
			nodeMenu = new NodeMenu ();
		}

		/// <summary>Preference key of the menu selections (not kept here).</summary>
		protected virtual string NewNodeMenuSelectionsKey { get { return "NewNodeMenuSelections"; } }
	}
}
