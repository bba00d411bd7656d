/*
 * Base loop for attacking visible enemies without an explicit order. Start caches the weapon
 * controller, clears movement and targets, and subscribes to LoS sight changes and weapon
 * equipment changes, which every exit path detaches through OnExitAction. Each Update checks
 * fire-at-will and the weapon, picks the closest AI-visible entity and drops it if it is unmasked
 * or dead. Otherwise it focuses the target and calls PassiveAttack, whose strike rule subclasses
 * supply. prevTarget keeps the target of the previous attacking frame, so subclasses can tell a
 * held target from a new one.
 */
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions
{
	public abstract class PassiveAttackAction : CommandAction<Behavior.CrewAgentBehaviors>, IIllegalTransition<EnterDeployAction>, IIllegalTransition<DeployAction>, IIllegalTransition<DeployedApplyMedkitAction>, IIllegalTransition<DeployedReloadAction>, IIllegalTransition<DeployedDropItemAction>, IIllegalTransition<DeployedAttackAction>
	{
		/// <summary>
		/// The visibility mask a target must match to be attacked, checked against the current
		/// target on every Update.
		/// </summary>
		public const Visibility AGGRO_MASK = Visibility.AI;

		/// <summary>
		/// Read on each Update, where a false value swaps this action for a CrewIdleAction.
		/// </summary>
		protected CommandActionPropertyMonitor<bool> fireAtWill;		//Passive Attack?

		//FOR TARGETING
		protected Modules.WeaponModule _weaponModule;
		protected WeaponController _weaponController;
		protected Modules.MovableAgent _agentMotor;
		protected Modules.LoSManager _los;

		//For managing targeting
		protected VisibleEntity closestEntity;

		/// <summary>
		/// The target that reached PassiveAttack on the previous Update, reset to null whenever the
		/// loop clears its targets.
		/// </summary>
		protected DestructableEntity prevTarget;

        /// <summary>
        /// Status text appended by ToString, reset to "No Target" at the start of each Update and
        /// refined by subclasses.
        /// </summary>
        protected string internalState = string.Empty;

		public PassiveAttackAction(CrewAgentBehaviors owner) : base(owner)
		{
			_weaponModule = owner.Entity.weaponMod;
			_agentMotor = owner.Entity.agent;
			fireAtWill = owner.AttackUnitsInRange;
			_los = owner.Entity.los_Manager;
		}

		public override bool IsChainable
		{
			get { return true; }
		}

		/// <summary>
		/// Any weapon change replaces this action. With no weapon the member idles, otherwise the
		/// new controller supplies its own passive attack action.
		/// </summary>
		protected virtual void WeaponChanged(WeaponController weaponController)
		{
            // Without a weapon, replace the action with a CrewIdleAction
            if (weaponController == null)
            {
                Override(new CrewIdleAction(owner));
                return;
            }
            else
            {
                Override(weaponController.GetPassiveAttackAction(owner));
            }
		}

		public override void Start()
		{
			base.Start();

            // Without a weapon the action is replaced before any subscription is made.
            if (_weaponModule.Weapon == null)
            {
                Override(new CrewIdleAction(owner));
                return;
            }

			ClearToIdleMoveState();

			_weaponController = _weaponModule.Weapon;

			_los.GainedSight += OnGainedSightOfEntity;
			_los.LostSight += OnLostSightOfEntity;
			owner.Entity.weaponMod.EquipmentChanged += WeaponChanged;
		}

		protected virtual void OnExitAction()
		{
			owner.Entity.weaponMod.EquipmentChanged -= WeaponChanged;
			_los.GainedSight -= OnGainedSightOfEntity;
			_los.LostSight -= OnLostSightOfEntity;
		}

		public override void Cancel()
		{
			OnExitAction();
			base.Cancel();
		}

		public override void Override(CommandAction action)
		{
			OnExitAction();
			base.Override(action);
		}

		protected override void Complete()
		{
			OnExitAction();
			base.Complete();
		}

		protected virtual void OnGainedSightOfEntity(VisibleEntity entity)
		{

		}

		protected virtual void OnLostSightOfEntity(VisibleEntity entity)
		{

		}

		/// <summary>
		/// Clears focus and every target, including prevTarget, so the next target found counts as
		/// new.
		/// </summary>
		protected void ClearToIdleMoveState()
		{
			_agentMotor.LoseFocus();
			_agentMotor.OrientMode = Modules.MovableAgent.OrientModeType.Simple;
			_agentMotor.IdleMoveState();

			Owner.Target = null;
			Owner.TargetEntity = null;
			prevTarget = null;
			closestEntity = null;
		}

		protected void GetClosest()
		{
			// Owner targets are written only when nothing is visible or a different entity has
			// become the closest one.
			VisibleEntity entity = _los.GetClosest<DestructableEntity>(Visibility.AI, Owner.Entity.Position.position);

			if (entity == null)
			{
				Owner.Target = null;
				Owner.TargetEntity = null;
			}
			else if (entity != closestEntity)
			{
				closestEntity = entity;
				Owner.Target = closestEntity.Position;
				Owner.TargetEntity = closestEntity as DestructableEntity;
			}
		}

		protected void FocusTarget()
		{
			_agentMotor.Focus(Owner.TargetEntity);
			_agentMotor.OrientMode = Modules.MovableAgent.OrientModeType.Focus;
		}

		public override string ToString()
		{
			return base.ToString() + "[" + internalState + "]";
		}

		public override void Update()
		{
            internalState = "No Target";

			// A false fire-at-will value or an empty weapon slot ends the loop. _weaponModule is
			// tested through its implicit bool conversion, so a missing module skips the weapon
			// check.
			if ((!fireAtWill.GetValue()) || (_weaponModule && _weaponModule.Weapon == null))
			{
				ClearToIdleMoveState();
				Override(new CrewIdleAction(owner));
				return;
			}

			GetClosest();

			// The target is dropped when there is none, when it lacks the aggro mask or when it is
			// already dead.
			if (Owner.Target == null || Owner.TargetEntity == null || !Owner.TargetEntity.EvaluateMask(AGGRO_MASK) || Owner.TargetEntity.healthMod.IsDead())
			{
				ClearToIdleMoveState();
				prevTarget = null;
				return;
			}

			FocusTarget();
			PassiveAttack();

			// Recorded after the attack attempt, so on the next Update an unchanged target
			// compares equal to prevTarget.
			prevTarget = Owner.TargetEntity;
		}

		protected virtual void PassiveAttack()
		{}

		protected override void VerifyLegalTransition(CommandAction action)
		{
			CommandAction.ValidateTransition<PassiveAttackAction>(action);
		}
	}
}
