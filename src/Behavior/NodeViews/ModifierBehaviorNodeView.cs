/*
 * Editor view for ModifierBehaviorNode: a half-transparent green tint, with connection labels from
 * the node's OutputLabels whenever they are set.
 */
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.NodeViews;
using LanleVan.Vignette.Unity.VignettitorRender.UI;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior.NodeViews {
	[LanleVan.Framework.Graph.NodeViews.NodeView(typeof(ModifierBehaviorNode))]
	public class ModifierBehaviorNodeView : VignetteNodeView {
		public ModifierBehaviorNodeView () : base () { }

		protected override Color DefaultColor { get { return new Color (.3f, 1, .3f, .5f); } }

		/// <summary>
		/// With OutputLabels null the base labels stand; otherwise output c shows OutputLabels[c],
		/// so the array needs an entry per output.
		/// </summary>
		public override string GetConnectionLabel (int c) {
			var node = Node as ModifierBehaviorNode;
			if (node.OutputLabels == null)
				return base.GetConnectionLabel (c);
			return node.OutputLabels[c];
		}

		public override void Draw (Rect rect) {
			ModifierBehaviorNode node = (ModifierBehaviorNode)Node;

			base.Draw (rect);
		}
	}
}
