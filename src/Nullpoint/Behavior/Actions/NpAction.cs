/*
 * Base class for actions in this namespace. It keeps the actor as an AIBehaviors so subclasses can
 * reach its entity and targets. It also exposes a rich-text name for debug logs.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Actions;
namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class NpAction : BehaviorAction
	{
        protected AIBehaviors aiActor;

		public NpAction (AIBehaviors actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
		{
            aiActor = actor;
		}

        public string RichTextName
        {
            get { return ActionDebugger.GetAIBehaviorActionRichTextName(this); }
        }
    }
}
