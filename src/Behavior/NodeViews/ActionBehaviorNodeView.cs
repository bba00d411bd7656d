/*
 * Editor view registered for ActionBehaviorNode; the base view does the drawing, with a
 * half-transparent blue default tint.
 */
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.NodeViews;
using LanleVan.Vignette.Unity.VignettitorRender.UI;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior.NodeViews {
	[LanleVan.Framework.Graph.NodeViews.NodeView (typeof (ActionBehaviorNode))]
	public class ActionBehaviorNodeView : VignetteNodeView {

		public ActionBehaviorNodeView () : base () { }

		protected override Color DefaultColor { get { return new Color (.3f, .3f, 1, .5f); } }

		public override void Draw (Rect rect) {
			// The cast throws InvalidCastException if this view is ever bound to another node
			// type.
			ActionBehaviorNode node = (ActionBehaviorNode)Node;

			base.Draw (rect);
		}
	}

}
