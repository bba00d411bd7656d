/*
 * Base class for exit conditions in this namespace. Subscribe takes the actor from the action as
 * an AIBehaviors and logs the subscription. Subclasses call base.Subscribe before they use ai.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Actions;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public abstract class NpExitCondition : BehaviorExitCondition
    {

        protected AIBehaviors ai;

        public NpExitCondition(ExitConditionBehaviorNode owner) : base(owner)
        {

        }

        public string RichTextName
        {
            get { return ActionDebugger.GetExitConditionRichTextName(this); }
        }

        public override void Subscribe(BehaviorAction action)
        {
            // ai is only set here, so any subclass member that reads ai before Subscribe finds it
            // null.
            ai = action.Actor as AIBehaviors;

            ActionDebugger.Log(ai, ai, "'{0}' action '{1}' is subscribing to exit condition '{2}'[{3}]",
                ai.RichTextName, ActionDebugger.GetAIBehaviorActionRichTextName(action), RichTextName, Owner.NodeID);
        }
    }
}
