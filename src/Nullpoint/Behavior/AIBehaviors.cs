/*
 * Drives an AI entity through a BehaviorGraph. On Start the graph is initialized, and the entry
 * node yields the first action, which Update ticks every frame. When an action finishes,
 * ExitAction asks the current node for the next node, enters it, and hands the resulting action to
 * the running one through Override. currentNode is always taken from the node of the action that
 * Enter returns, not from the node that was entered. Death escapes the graph, overrides the action
 * with a death action and lowers the level's active enemy count by one.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Behavior.Actions;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Managers;
using System;

namespace RENNOTIA.Nullpoint.Behavior
{
    [RequireComponent(typeof(CompoundEntity))]
    public class AIBehaviors : BasicBehaviors, IBehaviorActor
    {
		[SerializeField] private BehaviorGraph graph;
		private BehaviorNode currentNode;

		public MonoBehaviour Implementor
		{ get { return this; } }

		public string Name
		{ get { return name; } }

		public BehaviorGraph Graph
		{ get { return graph; } }

		public BehaviorNode CurrentNode
		{ get { return currentNode; } }

		public BehaviorAction CurrentAction { get; set; }
		public BehaviorAction GetDefaultAction()
		{
			return EnterHead();
		}

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();

			graph.Initialize();
			CurrentAction = GetDefaultAction();
			CurrentAction.Start();
		}

		protected override void Update()
		{
			if(CurrentAction == null)
			{
				// A null action is logged and recovered by restarting at the graph head. The new
				// action only starts; it is not ticked this frame.
				ActionDebugger.LogError(this, this, "'{0}' current BehaviorAction is null. Reentering graph head.", RichTextName);
				CurrentAction = EnterHead();
				CurrentAction.Start();
				return;
			}

			CurrentAction.Update();
		}

		public void ApplyModifier(BehaviorModifier modifier)
		{
			Entity.behaviorModifier.AddModifier(modifier);
		}

        public BehaviorAction EnterHead()
        {
            currentNode = graph.Entry as BehaviorNode;

            if (currentNode == null)
            { throw new Exception("Could not find root BehaviorNode"); }

            // Enter may return an action owned by a different node than the entry, so currentNode
            // is resynced to action.Node.
            BehaviorAction action = currentNode.Enter(this, null);
            currentNode = action.Node;

            return action;
        }

        public void ExitAction(BehaviorExitCondition exitCondition, object context)
        {
            ActionDebugger.Log(this, this, "'{0}' current action '{1}' is exiting through exit condition '{2}'[{3}].", RichTextName, (CurrentAction as NpAction).RichTextName, exitCondition.GetType().Name, exitCondition.Owner.NodeID);

            // Exit picks the next node from the exit condition and context. Enter then produces
            // that node's action, and currentNode is again taken from the action.
            currentNode = currentNode.Exit(this, exitCondition, context);
			BehaviorAction action = currentNode.Enter(this, context);
            currentNode = action.Node;

            // The new action is passed to the running action's Override; CurrentAction itself is
            // not reassigned in this method.
            CurrentAction.Override(action);
        }

		public void EscapeGraph()
		{ currentNode = null; }

		public void SetNode(BehaviorNode node)
		{ throw new NotImplementedException(); }

		public override void Die(DamageData damageData)
		{
			EscapeGraph();
			// currentNode is cleared first, so the death action runs with the graph escaped.
			CurrentAction.Override(new RENNOTIA.Nullpoint.Behavior.Actions.DeathAction(this, null));
			LevelDirector.Instance.UpdateCurrentActiveEnemies(-1);
		}

		public override string LogState()
		{
			if(CurrentAction != null)
			{ return (CurrentAction as RENNOTIA.Nullpoint.Behavior.Actions.NpAction).RichTextName; }

			return "Null Action";
		}

		public override void Revive()
		{
			throw new NotImplementedException();
		}
	}
}
