/*
 * Base command layer for an entity's behaviour. It holds the active CommandAction, the target data
 * and the attack-in-range flags, and turns commands into actions by overriding or cancelling the
 * current one. Start copies the default flags into their monitors and caches the agent and weapon
 * module from the owning CompoundEntity, so Entity must already be set in Awake. Update ticks
 * CurrentCommandAction every frame, so that field must be assigned before the first Update runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Behavior
{
    [RequireComponent(typeof(CompoundEntity))]
    public abstract class BasicBehaviors : BaseModule, IDestructable
	{
		#region Actions
		[NonSerialized] public CommandAction CurrentCommandAction;
		#endregion
		#region Fields
		protected MovableAgent _agentMotor;
		protected WeaponModule _weaponMod;

		/// <summary>
		/// These monitors are readonly and are seeded from the matching Default field in Start. The
		/// deployed default is true; the other is false unless set in the inspector.
		/// </summary>
		public readonly CommandActionPropertyMonitor<bool> AttackUnitsInRange = new CommandActionPropertyMonitor<bool>();
		public bool DefaultAttackInRange;
		public readonly CommandActionPropertyMonitor<bool> AttackUnitsInRangeDeployed = new CommandActionPropertyMonitor<bool>();
		public bool DefaultAttackInRangeDeployed = true;

		/// <summary>
		/// The list of strings this entity will consider hostile.
		/// </summary>
		[Tooltip("The list of strings this entity will consider hostile.")]
		public List<string> AggroTags = new List<string>();

		/// <summary>
		/// Target Transform.
		/// </summary>
		public Transform Target;
		public DestructableEntity TargetEntity;
		protected Vector3 Destination;
		#endregion

		public abstract string LogState();

		#region Initialization
		protected virtual void Start()
		{
			AttackUnitsInRange.SetValue(DefaultAttackInRange);
			AttackUnitsInRangeDeployed.SetValue(DefaultAttackInRangeDeployed);

			_agentMotor = Entity.agent;

			if (_agentMotor == null)
			{
				Debug.LogError(gameObject.name + "Has no Infantry AI Agent Component.");
			}

			_weaponMod = Entity.weaponMod;
		}
		#endregion

		public virtual CommandAction GetDefaultCommandAction()
		{
			return new IdleAction(this);
		}

		#region Target Commands
		public void ClearTargets()
		{
			TargetEntity = null;
			Target = null;
		}
		#endregion

		#region Abstract Behavior Implementation
		protected virtual void Update()
		{
			CurrentCommandAction.Update();
		}

		public virtual void CommandAttack(Transform newTarget)
		{
			// The aim point prefers the target's attack-center transform. If the target has no
			// DestructableEntity, no attack-center module or no center, the passed transform
			// itself is used.
			TargetEntity = newTarget.GetComponent<DestructableEntity>();
			Target = null;

			if(TargetEntity != null && TargetEntity.attackCenterMod != null)
			{ Target = TargetEntity.attackCenterMod.center; }

			if(Target == null)
			{ Target = newTarget; }

			CurrentCommandAction.Override(new AttackTargetAction(this));
		}

		public virtual void CommandMove()
		{
			CurrentCommandAction.Override(new MoveAction(this));
		}

		public void CommandStop()
		{
			CurrentCommandAction.Cancel();
		}
		#endregion

		#region IDestructable
		public virtual void Die(DamageData damageData)
		{
			// The old action is cancelled before the death action replaces it. The death action is
			// started directly here, not passed through Override.
			CurrentCommandAction.Cancel();
			CurrentCommandAction = new DeathAction(this, damageData);
			CurrentCommandAction.Start();
		}

		public virtual void Revive()
		{ throw new NotImplementedException(); }
		#endregion

    }
}
