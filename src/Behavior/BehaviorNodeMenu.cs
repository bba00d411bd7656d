/*
 * Node-creation menu for behavior graphs: only BehaviorNode subclasses contribute entries, taken
 * from their BehaviorNodeMenuAttribute tags, and recent picks use a preference key of their own.
 */
using System;
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.VignettitorCore;
using LanleVan.Vignette.VignettitorCore.States;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Behavior
{
	/// <summary>
	/// Not inherited, so each subclass must carry its own tag to be listed; AllowMultiple lets one
	/// class give several paths.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
	public class BehaviorNodeMenuAttribute : NodeMenuAttribute
	{
		public BehaviorNodeMenuAttribute (string menuPath) : base (menuPath) { }
	}

    public class BehaviorNodeMenu : NodeMenu
    {
        protected override NodeMenuAttribute[] GetAttributesForType (Type t) {
			// BehaviorNode itself and unrelated types get no entries.
			if (t.IsSubclassOf (typeof (BehaviorNode)))
				return Attribute.GetCustomAttributes (t, typeof (BehaviorNodeMenuAttribute)) as BehaviorNodeMenuAttribute[];

			return new NodeMenuAttribute[0];
		}

		// Without overriding this, EditorPref key conflicts will result, showing the same recent selections across all NodeMenus.
		protected override string RecentsPrefsKey { get { return "Recents_BehaviorNodeMenu"; } }
    }
}
