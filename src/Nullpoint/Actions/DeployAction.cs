/*
 * Holds a crew member in the deployed state and fires automatically at AI targets in view. Each
 * Update, when the AttackUnitsInRangeDeployed monitor is on and a weapon is held, it asks the LoS
 * manager for the closest CompoundEntity within the weapon's deployed attack angle and stores it
 * as the owner's TargetEntity. SimpleAttack then runs if that target is alive and passes a range
 * test (melee) or a line-of-sight raycast (ranged). Override wraps any action implementing
 * IExitDeploy in a chain that runs the exit step first.
 */
using UnityEngine;

using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Actions
{
	/// <summary>
	/// Represents a deployment action for the Crew Member. This
	/// allows deployed attacks.
	/// </summary>
	public class DeployAction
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
        readonly Vector3 _orientation;

		CommandActionPropertyMonitor<bool> fireAtWill;
        WeaponModule _weapon;

        Visibility attackMask = Visibility.AI;
		CompoundEntity target;

		public DeployAction(CrewAgentBehaviors owner, Vector3 orientDirection)
			: base(owner)
		{
			_weapon = owner.Entity.weaponMod;
			_agentMotor = owner.Entity.agent;
			_losManager = owner.Entity.los_Manager;
			_orientation = orientDirection;
			fireAtWill = owner.AttackUnitsInRangeDeployed;
		}

		public override bool IsChainable { get { return false; } }

		public override void Start()
		{
			base.Start();
			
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
				// The chain puts the step returned by exit.ExitDeploy(this) ahead of the requested
				// action.
				base.Override(CommandAction.CreateChain(exit.ExitDeploy(this), action));
			}
			else
			{
				base.Override(action);
			}
		}

		protected override void Complete()
		{
			base.Complete();
		}


		public override void Update()
		{
			if (fireAtWill.GetValue() && _weapon.Weapon != null)
			{
				// Candidates are filtered by attackMask, fixed to Visibility.AI, and limited to
				// the weapon's DeployedAttackAngle around the owner's position.
				target = _losManager.GetClosestWithinAngle<CompoundEntity>(attackMask, owner.transform.position, _weapon.Weapon.Item.DeployedAttackAngle);

				if (target == null)
				{
					return;
				}

				// TargetEntity is set before the health check, so a dead target is still the
				// owner's TargetEntity for that frame.
				owner.TargetEntity = target;

				if (target.healthMod != null && !target.healthMod.IsDead())
				{
					// Melee weapons need only the target inside max range; ranged weapons skip the
					// range test and need a clear raycast to the targeting point.
					if (_weapon.Weapon.IsMelee)
					{
						if (!_weapon.IsTargetWithinMaxRange(target.Position))
						{
							return;
						}
					}
					else
					{
						if (!_weapon.DoLineOfSightRaycast(Owner.TargetEntity.TargetingPosition.position))
						{
							return;
						}
					}

					_weapon.SimpleAttack(target.TargetingPosition);
				}
				else
				{
					// A dead or healthless target is cleared and a new one is picked on the next
					// frame.
					target = null;
				}
			}
		}

		protected override void VerifyLegalTransition(CommandAction action)
		{
			ValidateTransition<DeployAction>(action);
		}
	}
}
