/*
 * Walks a member to the graph point nearest an IEO's interaction position. The action finishes as
 * soon as the IEO reports the member in range, which can happen before the path ends. While
 * walking, it cancels if another entity claims the IEO. All exit paths detach the Claimed handler,
 * and Cancel and Override also stop the A* move.
 */
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions
{
	/// <summary>
	/// Command for moving an entity to an IEO interaction position
	/// </summary>
	public class MoveToInteractPositionAction : MoveAction, IIllegalTransition<EnterDeployAction>, IIllegalTransition<DeployAction>, IIllegalTransition<DeployedApplyMedkitAction>, IIllegalTransition<DeployedReloadAction>, IIllegalTransition<DeployedDropItemAction>, IIllegalTransition<DeployedAttackAction>
	{
		protected IEO targetIEO;                            // Target IEO

		public MoveToInteractPositionAction(BasicBehaviors owner, IEO ieo) : base(owner)
		{
			targetIEO = ieo;
		}

		public override bool IsChainable
		{
			get { return true; }
		}

		// Target the nearest graph point to the IEO interaction position and start this action
		public override void Start()
		{
			// The target is set before base.Start, because MoveAction.Start reads
			// _agentMotor.target when it snaps to the graph and starts the move.
			_agentMotor.target.position = _agentMotor.GetNearestPointOnGraph(targetIEO.InteractPosition);
			targetIEO.Claimed += OnClaimed;
			base.Start();
		}

		/// <summary>
		/// If another entity claims the IEO, it cancels this command
		/// </summary>
		/// <param name="user"></param>
		private void OnClaimed(CompoundEntity user)
		{
			// The handler detaches on the first claim, including the owner's own claim, so later
			// claims by others are no longer seen.
			targetIEO.Claimed -= OnClaimed;
			if(user != owner.Entity)                    // validation...
				Cancel();
		}

		public override void Override(CommandAction action)
		{
			Owner.Entity.agent.CancelAStarMove();
			targetIEO.Claimed -= OnClaimed;
			base.Override(action);
		}

		public override void Cancel()
		{
			Owner.Entity.agent.CancelAStarMove();
			targetIEO.Claimed -= OnClaimed;
			base.Cancel();
		}

		// When in range, cancel movement and complete command action
		protected override void Complete()
		{
			_agentMotor.IdleMoveState();
			targetIEO.Claimed -= OnClaimed;
			base.Complete();
		}
		
		public override void Update()
		{
			// Range is polled every frame, and reaching it completes the action without waiting
			// for MoveAction's ReachedTarget.
			if (targetIEO.IsInRange(Owner.transform))
			{
				Owner.Entity.agent.CancelAStarMove();
				Complete();
			}
		}
		protected override void VerifyLegalTransition(CommandAction action)
		{
			CommandAction.ValidateTransition<MoveToInteractPositionAction>(action);
		}
	}
}
