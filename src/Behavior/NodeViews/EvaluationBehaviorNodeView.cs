/*
 * Editor view for EvaluationBehaviorNode: a half-transparent yellow tint, and connection labels
 * taken from the node's OutputLabels whenever it defines them.
 */
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.NodeViews;
using LanleVan.Vignette.Unity.VignettitorRender.UI;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior.NodeViews {
	[LanleVan.Framework.Graph.NodeViews.NodeView(typeof(EvaluationBehaviorNode))]
	public class EvaluationBehaviorNodeView : VignetteNodeView {
		public EvaluationBehaviorNodeView () : base () { }

		protected override Color DefaultColor { get { return new Color (1, 1, .3f, .5f); } }

		/// <summary>
		/// Null OutputLabels keeps the base labels; otherwise c indexes the array, so it needs one
		/// label per output or the lookup throws IndexOutOfRangeException.
		/// </summary>
		public override string GetConnectionLabel (int c) {
			var node = Node as EvaluationBehaviorNode;
			if (node.OutputLabels == null)
				return base.GetConnectionLabel (c);
			return node.OutputLabels[c];
		}

		public override void Draw (Rect rect) {
			EvaluationBehaviorNode node = (EvaluationBehaviorNode)Node;

			base.Draw (rect);
		}
	}
}
