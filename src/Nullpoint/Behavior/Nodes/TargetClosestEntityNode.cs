/*
 * Behavior-graph modifier node with two outputs. It asks the entity's line-of-sight manager for
 * the closest DestructableEntity that passes aggroMask, measured from the agent's feet, and stores
 * the result as the AI's target. It then enters the "Target Set" output when something was found,
 * or "No Target" otherwise.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Actions;
using LanleVan.Vignette.Graph;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
	[BehaviorNodeMenu("Modifier/Target Closest Entity")]
	public class TargetClosestEntityNode : ModifierBehaviorNode
	{
		/// <summary>
		/// Visibility filter passed to GetClosest to decide which entities may be picked.
		/// </summary>
		public Visibility aggroMask;
		/// <summary>
		/// The order matters: index 0 is the found-target path and index 1 is the no-target path
		/// chosen in Enter.
		/// </summary>
		private string[] outputLabels = new string[] { "Target Set", "No Target" };
		
		public TargetClosestEntityNode () : base()
		{
		}

		public override LanleVan.Vignette.Graph.OutputRule OutputRule
		{
			get {
				// Two fixed outputs, matching the two labels in outputLabels.
				return LanleVan.Vignette.Graph.OutputRule.Static(2);
			}
		}
		
		public override string[] OutputLabels
		{
			get {
				return outputLabels;
			}
		}
		
		public override RENNOTIA.Behavior.BehaviorAction Enter (RENNOTIA.Behavior.IBehaviorActor actor, object context)
		{	
			int pathIndex = 0;
			
			AIBehaviors ai = actor as AIBehaviors;
			DestructableEntity target = ai.Entity.los_Manager.GetClosest<DestructableEntity>(aggroMask, ai.Entity.agent.GetFeetPosition());

			// This is assigned even when the lookup returns null, so a failed search clears any
			// previous target.
			ai.TargetEntity = target;
			
			if (ai.TargetEntity != null)
			{
				ai.Target = target.Position;

				ActionDebugger.Log(ai, ai, "'{0}' is now targeting '{1}'", ai.RichTextName, ai.TargetEntity.RichTextName);
			}
			else
			{
				pathIndex = 1;

				ActionDebugger.Log(ai, ai, "'{0}' failed to acquire a new target.", ai.RichTextName);
			}
			
			// Control moves straight into the next node: whatever ExitByPath returns for the
			// chosen path is entered within this same call.
			return ExitByPath(pathIndex, actor, null, context).Enter(actor, context);
		}
	}
}
