/*
 * Editor view registered for ExitConditionBehaviorNode; the base view does all drawing, with a
 * half-transparent red default tint.
 */
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.NodeViews;
using LanleVan.Vignette.Unity.VignettitorRender.UI;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior.NodeViews {
	[LanleVan.Framework.Graph.NodeViews.NodeView (typeof (ExitConditionBehaviorNode))]
	public class ExitConditionBehaviorNodeView : VignetteNodeView {

		public ExitConditionBehaviorNodeView () : base () { }

		protected override Color DefaultColor { get { return new Color (1, .3f, .3f, .5f); } }

		public override void Draw (Rect rect) {
			// The cast throws InvalidCastException if this view is bound to any other node type.
			ExitConditionBehaviorNode node = (ExitConditionBehaviorNode)Node;

			base.Draw (rect);
		}
	}

}
