/*
 * Create-node editor state for behavior graphs: it builds a BehaviorNodeMenu instead of the
 * default menu and stores its selections under a separate preference key.
 */
using LanleVan.Vignette.VignettitorCore;
using LanleVan.Vignette.VignettitorCore.States;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior
{
	public class NewBehaviorNodeState : NewNodeState
	{
		protected override string NewNodeMenuSelectionsKey { get { return "NewBehaviorNodeMenuSelections"; } }
		
		public NewBehaviorNodeState (Vignettitor renderer) : base(renderer)
		{
			
		}

        protected override void CreateNodeMenu() {
			nodeMenu = new BehaviorNodeMenu();
        }
	}
}
