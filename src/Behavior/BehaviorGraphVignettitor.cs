/*
 * Editor canvas for behavior graphs: it swaps in a create-node state whose menu offers behavior
 * nodes, and adds an Execute button that plays the head graph through a player it owns.
 */
using LanleVan.Vignette.VignettitorCore;
using UnityEngine;
using LanleVan.Vignette.Runtime;
using XNode;
using LanleVan.Vignette.Graph;
using UnityEngine.Assertions;
using LanleVan.Vignette.NodeViews;
using LanleVan.Vignette.NodeViews.States;

namespace RENNOTIA.Behavior {
	public class BehaviorGraphVignettitor : Vignettitor {
		private readonly VignettePlayer player = new VignettePlayer();

		public BehaviorGraphVignettitor (VignetteGraph head, VignettitorDataController dataController) : base (head, dataController) {

		}
		#region State Overrides
		/// <summary>
		/// Records which node and output the new node will hang from, and where it was requested,
		/// before making the state current.
		/// </summary>
		public override void EnterCreateNodeState (int source, int output, Vector2 position) {
			NewBehaviorNodeState state = new NewBehaviorNodeState (this);
			state.parent = source;
			state.OutputIndex = output;
			state.position = position;
			this.state = state;
		}
		#endregion

		#region Drawing
		public override void DrawCommands (int id) {
#region Commands
			if (GUILayout.Button ("Execute")) {
				player.StartVignette (head);
			}
#endregion
			base.DrawCommands (id);
		}
		#endregion

	}
}
