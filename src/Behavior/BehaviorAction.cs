/*
 * Base for an actor's running action. The constructor splits exit conditions by EvaluationType;
 * Start subscribes them and may exit at once on a condition flagged evaluateOnStart; Update polls
 * the per-frame ones before OnUpdate. A satisfied condition is passed to the actor's ExitAction,
 * and Override, Cancel and Complete each call OnExit to unsubscribe before giving the actor its
 * next action, or none.
 */
using System.Collections.Generic;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior
{
	public abstract class BehaviorAction
	{

		#region Attributes
		protected IBehaviorActor actor;
        BehaviorExitCondition[] allExitConditions;
		BehaviorExitCondition[] eventEvals;
		BehaviorExitCondition[] perFrameEvals;
		ActionBehaviorNode node;
		#endregion

		#region Constructors
		public BehaviorAction(IBehaviorActor actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node)
        {
			this.node = node;
			this.actor = actor;
			allExitConditions = exitConditions;
			// Only perFrameEvals is polled by this class; conditions of both types are subscribed
			// in Start.
			List<BehaviorExitCondition> perFrameList = new List<BehaviorExitCondition> ();
			List<BehaviorExitCondition> eventList = new List<BehaviorExitCondition> ();
			for (int i = 0; i < allExitConditions.Length; i++) {
				if (allExitConditions[i] == null)
					Debug.LogError (string.Format ("Actor '{0}' received null ExitCondition.", Actor.Name), Actor.Implementor);

				else if (allExitConditions[i].EvaluationType == EvaluationType.Event)
					eventList.Add (allExitConditions[i]);
				else if (allExitConditions[i].EvaluationType == EvaluationType.Update)
					perFrameList.Add (allExitConditions[i]);
			}
			eventEvals = eventList.ToArray ();
			perFrameEvals = perFrameList.ToArray ();
        }
		#endregion

		public IBehaviorActor Actor { get { return actor; } }
		public ActionBehaviorNode Node { get { return node; } }

        #region State Machine
        public virtual void Start()
        {
			// Subscribes in list order and returns at the first evaluateOnStart condition that
			// already holds, leaving later conditions unsubscribed because the action is exiting.
			for (int i = 0; i < allExitConditions.Length; i++) {
				allExitConditions[i].Subscribe (this);
				if (allExitConditions[i].evaluateOnStart) {
					if (allExitConditions[i].Evaluate (this)) {
						ExitConditionSatisfied (allExitConditions[i], allExitConditions[i].Context);
						return;
					}
				}
			}
        }

        /// <summary>
        /// OnExit runs first, so this action's subscriptions are released before the new action
        /// starts and subscribes its own.
        /// </summary>
        public virtual void Override(BehaviorAction action)
        {
            OnExit();
            actor.CurrentAction = action;
            action.Start();
        }

		public virtual void Cancel()
		{
			OnExit();
			actor.CurrentAction = null;
		}

		public virtual void Complete()
		{
			OnExit();
			actor.CurrentAction = actor.GetDefaultAction();
			actor.CurrentAction.Start();
		}
		#endregion

		#region Main Loop
		/// <summary>
		/// Returns once a condition fires, so OnUpdate does not run on a frame where an exit
		/// condition fired.
		/// </summary>
		public void Update ()
		{
			if (EvaluatePerFrameExitConditions ())
				return;

			OnUpdate ();
		}
		protected virtual void OnUpdate () { }
		protected virtual void OnExit ()
		{
			for (int i = 0; i < allExitConditions.Length; i++) {
				allExitConditions[i].Unsubscribe (this);
			}
		}
		#endregion

		#region Exit Conditions
		private bool EvaluatePerFrameExitConditions ()
		{
			// Array order decides which condition wins when several hold on the same frame.
			for (int i = 0; i < perFrameEvals.Length; i++) {
				if (perFrameEvals[i].Evaluate (this))
				{
					ExitConditionSatisfied (perFrameEvals[i], perFrameEvals[i].Context);
					return true;
				}
			}
			return false;
		}

		protected virtual void ExitConditionSatisfied (BehaviorExitCondition exitCondition, object context)
		{
			actor.ExitAction (exitCondition, context);
		}
		#endregion

		#region Utility
		public override string ToString()
		{
			return GetType().Name;
		}

        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public BehaviorExitCondition[] GetExitConditions()
        {
            return allExitConditions;
        }
        #endregion
    }

}
