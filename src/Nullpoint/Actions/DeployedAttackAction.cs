/*
 * Attacks the owner's TargetEntity from the deployed stance, falling back to moving when the
 * target is outside the weapon's reach. Start cancels without a target. With a weapon, it checks
 * the deployed attack angle and max range; on failure it sets the motor's destination to a point
 * at the weapon's ideal range and overrides into a chain of MoveAction then AttackTargetAction.
 * Update completes once the target is gone or dead, and otherwise calls SimpleAttack whenever the
 * target is within angle and range and, for ranged weapons, a line-of-sight raycast succeeds.
 * Complete sets a fresh DeployAction as the exit action.
 */
using UnityEngine;

using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Actions
{
	public class DeployedAttackAction
		: CommandAction<CrewAgentBehaviors>
		, IIllegalTransition<ExitDeployAction>
		, IIllegalTransition<MoveAction>
		, IIllegalTransition<MoveToInteractPositionAction>
		, IIllegalTransition<ReloadAction>
		, IIllegalTransition<ApplyMedkitAction>
		, IIllegalTransition<TradeAction>
		, IIllegalTransition<InteractAction>
		, IIllegalTransition<DropItemAction>
		, IIllegalTransition<CrewIdleAction>
		, IIllegalTransition<PassiveAttackAction>
		, IIllegalTransition<PickupAction>
	{
        LoSManager _losManager;
        MovableAgent _agentMotor;

        WeaponModule _weapon;

        Visibility attackMask = Visibility.AI;

		public DeployedAttackAction(CrewAgentBehaviors owner)
			: base(owner)
		{
			_weapon = owner.Entity.weaponMod;
			_agentMotor = owner.Entity.agent;
		}

		public override bool IsChainable { get { return false; } }

		public override void Start()
		{
			base.Start();

			if (owner.TargetEntity == null)
			{
				Cancel();
				return;
			}

			// Starts true, so with no weapon the location checks are skipped and the action
			// carries on into Update.
			bool isInValidLocation = true;
            
			// If the weapon is not null, verify it is being attacked from the appropriate location
			if (_weapon.Weapon != null)
			{
				if (!_weapon.IsTargetWithinAngle(owner.TargetEntity.Position, true))
				{
					ActionDebugger.Log(owner, owner, "'{0}' is not within '{1}'s attack angle of {2}.",
						owner.TargetEntity.RichTextName, owner.RichTextName, _weapon.Weapon.Item.DeployedAttackAngle);

					isInValidLocation = false;
				}
				else if (!_weapon.IsTargetWithinMaxRange(owner.TargetEntity.Position))
				{
					ActionDebugger.Log(owner, owner, "'{0}' is not in within a radius of {1} from {2}.",
						owner.RichTextName, _weapon.Weapon.Item.MaxRange, owner.TargetEntity.RichTextName);

					isInValidLocation = false;
				}


				// If the Agent is not able to just attack in place with its minor adjustments, move accordingly
				if (!isInValidLocation)
				{
					ActionDebugger.Log(owner, owner, "'{0}' will exit deploy mode and move to the ideal range to attack.", owner.RichTextName);

					// The destination is written to the motor's target before the move chain is
					// created; GetPositionFromTargetAtRange places it at IdealRange from the
					// target.
					_agentMotor.target.position = _agentMotor.GetPositionFromTargetAtRange(
						owner.TargetEntity.Position, _weapon.Weapon.Item.IdealRange);

					// The chain passes through this class's Override, so its IExitDeploy handling
					// applies here as well.
					Override(CommandAction.CreateChain(new MoveAction(owner), new AttackTargetAction(owner)));
				}
			}

		}


		public override void Cancel()
		{
			base.Cancel();
		}

		public override void Override(CommandAction action)
		{
			IExitDeploy exit = action as IExitDeploy;
			if (exit != null)
			{
				base.Override(CommandAction.CreateChain(exit.ExitDeploy(this), action));
			}
			else
			{
				base.Override(action);
			}
		}

		protected override void Complete()
		{
            // ExitAction becomes a DeployAction oriented along the owner's current forward before
            // base.Complete runs.
            ExitAction = new DeployAction(Owner, owner.transform.forward);
            base.Complete();
		}

        public override void Update()
        {
			if (owner.TargetEntity == null)
			{
				Complete();
				return;
			}

			// Complete once the target is destroyed
			if (owner.TargetEntity.healthMod == null || owner.TargetEntity.healthMod.IsDead())
			{
                // A missing health module counts the same as a dead target.
                Complete();
                return;
			}

			// Both the deployed angle test and the max range test must pass each frame; otherwise
			// the frame goes by without an attack and the action keeps waiting.
			if (_weapon.IsTargetWithinAngle(owner.TargetEntity.Position, true) && _weapon.IsTargetWithinMaxRange(owner.TargetEntity.Position))
			{
				// Only do a LoS for non-melee
				if (!_weapon.Weapon.IsMelee && !_weapon.DoLineOfSightRaycast(owner.TargetEntity.TargetingPosition.position))
				{
					// A failed raycast skips only this frame's shot.
					return;
				}

				_weapon.SimpleAttack(owner.TargetEntity.TargetingPosition);
			}
        }


        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<DeployedAttackAction>(action);
        }
	}
}
