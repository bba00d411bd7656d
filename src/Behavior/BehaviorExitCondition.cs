/*
 * Base for conditions that end an action: EvaluationType tells the action whether to poll Evaluate
 * every frame, Subscribe and Unsubscribe bracket the action's run, and Owner is the node given at
 * construction.
 */
using LanleVan.Framework.Graph.NodeViews;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior
{
    /// <summary>
    /// An exit condition is responsible for evaluating whether an IBehaviorActor should transition to the next BehaviorNode.
    /// </summary>
    public abstract class BehaviorExitCondition
	{
		/// <summary>
		/// When true, the action evaluates this condition right after subscribing it in Start.
		/// </summary>
		public bool evaluateOnStart;
		RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode owner;
		/// <summary>
		/// Subclasses fill this in; the action forwards it alongside the condition once it is
		/// satisfied.
		/// </summary>
		protected object context;

        public RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode Owner { get { return owner; } }
        public object Context { get { return context; } }

        public abstract Nodes.EvaluationType EvaluationType { get; }

        public BehaviorExitCondition(RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode owner)
		{
			this.owner = owner;
		}

		public abstract bool Evaluate (BehaviorAction action);
		public abstract void Subscribe (BehaviorAction action);
		public abstract void Unsubscribe (BehaviorAction action);

		public override string ToString () {
			return string.Format ("{0} : {1}", GetType ().Name, EvaluationType.ToString ());
		}
	}

}
