/*
 * Moves an agent along an A* path to the position already stored in the motor's target. Start
 * snaps that target to the nearest graph point, subscribes Cancel to the motor's PathFailed and
 * Complete to ReachedTarget, and then starts the move, so the motor's events decide when the
 * action ends. Every exit detaches both handlers, Cancel also stops the path and Complete returns
 * the motor to its idle state. Through IExitDeploy it supplies an ExitDeployAction for leaving a
 * deployed stance.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Actions
{
	/// <summary>
	/// Command Action for moving an agent from point A to Point B
	/// </summary>
	public class MoveAction : CommandAction<BasicBehaviors>,IExitDeploy, IIllegalTransition<DeployAction>, IIllegalTransition<DeployedApplyMedkitAction>, IIllegalTransition<DeployedReloadAction>, IIllegalTransition<DeployedDropItemAction>, IIllegalTransition<DeployedAttackAction>
	{
		protected Modules.MovableAgent _agentMotor;
		protected Modules.LoSManager _los;

		public MoveAction(BasicBehaviors owner) : base(owner)
		{
			_agentMotor = owner.Entity.agent;
			_los = owner.Entity.los_Manager;
		}

		public override bool IsChainable
		{
			get { return true; }
		}

		/// <summary>
		/// Leave the deployed stance before moving
		/// </summary>
		/// <param name="currentAction"></param>
		/// <returns></returns>
		public CommandAction ExitDeploy(CommandAction currentAction)
		{
			// Returns a new ExitDeployAction with bypassPenalty false, so the timed undeploy is
			// not skipped.
			return new ExitDeployAction(owner as CrewAgentBehaviors, false);
		}

		// Begin the movement process
		public override void Start()
		{
			base.Start();
			// Callers set _agentMotor.target beforehand. For example, MeleePassiveAttackAction
			// copies the enemy position into it, and MoveToInteractPositionAction sets it before
			// calling this Start.
			_agentMotor.target.position = _agentMotor.GetNearestPointOnGraph(_agentMotor.target);
			_agentMotor.PathFailed += Cancel;
			_agentMotor.ReachedTarget += Complete;
			// Handlers are attached before StartNewMove, so an immediate failure or arrival is not
			// missed.
			_agentMotor.StartNewMove();
		}

		/// <summary>
		/// This action is overriden by another action, stop following the path
		/// </summary>
		/// <param name="action"></param>
		public override void Override(CommandAction action)
		{
			_agentMotor.PathFailed -= Cancel;
			_agentMotor.ReachedTarget -= Complete;
			base.Override(action);
		}

		/// <summary>
		/// Cancel this action and cancel any running movements
		/// </summary>
		public override void Cancel()
		{
			_agentMotor.PathFailed -= Cancel;
			_agentMotor.ReachedTarget -= Complete;
			base.Cancel();
			// The path is stopped after base.Cancel, once both handlers are detached.
			_agentMotor.CancelAStarMove();
		}

		/// <summary>
		/// Stop the movement
		/// </summary>
		protected override void Complete()
		{
			_agentMotor.IdleMoveState();
			_agentMotor.PathFailed -= Cancel;
			_agentMotor.ReachedTarget -= Complete;
			base.Complete();
		}
		
		public override void Update()  {}

        protected override void VerifyLegalTransition(CommandAction action)
        {
            CommandAction.ValidateTransition<MoveAction>(action);
        }
    }
}
