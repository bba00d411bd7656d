/*
 * Keeps an idle crew member still while watching for reasons to start attacking. Start clears A*
 * movement and focus, then subscribes to the health module's DamagedEvent. Update hands off to the
 * weapon's passive attack action whenever a weapon is equipped and the fire-at-will monitor reads
 * true. A damage event from a visible, in-range AI source instead sets the owner's target and
 * overrides into an AttackTargetAction. Override, Cancel and Complete each unsubscribe from
 * DamagedEvent before calling the base.
 */
using UnityEngine;

using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Data;

namespace RENNOTIA.Nullpoint.Actions
{
	/// <summary>
	/// Idles a Crew Member.
	/// </summary>
	public class CrewIdleAction 
		: CommandAction<CrewAgentBehaviors>
		, IIllegalTransition<EnterDeployAction>
		, IIllegalTransition<DeployAction>
		, IIllegalTransition<DeployedApplyMedkitAction>
		, IIllegalTransition<DeployedReloadAction>
		, IIllegalTransition<DeployedDropItemAction>
		, IIllegalTransition<DeployedAttackAction>
	{
		CrewLoSManager agentLOS;    // Pre-cached LOS

		/// <summary>
		/// Mirrors the owner's AttackUnitsInRange setting and is polled every frame in Update.
		/// </summary>
		CommandActionPropertyMonitor<bool> fireAtWill;
		WeaponModule weapon;
		HealthModule health;
        MovableAgent motor;

		public CrewIdleAction(CrewAgentBehaviors owner)
			: base(owner)
		{
            motor = owner.Entity.agent;
            weapon = owner.Entity.weaponMod;
			agentLOS = owner.Entity.los_Manager as CrewLoSManager;
			fireAtWill = owner.AttackUnitsInRange;
			health = owner.Entity.healthMod;
		}

		public override bool IsChainable { get { return false; } }

		public override void Start()
		{
			// Any pending A* movement and focus are dropped as the idle state begins.
			motor.CancelAStarMove();
			motor.LoseFocus();
			base.Start();
			health.DamagedEvent += OnDamaged;

		}

		/// <summary>
		/// Filters run in order: bleed-out damage, a null or non-AI source, a source outside this
		/// agent's LoS, no equipped weapon, and a source beyond max weapon range each leave the
		/// member idle.
		/// </summary>
		void OnDamaged(DamageData dd)
		{
			// Ignore bleedout
			if (dd.fromBleedOut)
			{
				return;
			}

			ActionDebugger.Log(owner, owner, "'{0}' received damage while Idle", owner.RichTextName);

			// EvaluateMask(Visibility.AI) limits retaliation to AI entities; damage from any other
			// source stops after the first log line.
			if (dd.source != null && dd.source.Entity.EvaluateMask(Visibility.AI))
			{
				ActionDebugger.Log(owner, owner, "'{0}' received damage while Idle from '{1}'", owner.RichTextName, dd.source.RichTextName);

				// Don't attack if it is not in the LOS
				if (!agentLOS.VisibleEntities.Contains(dd.source.Entity))
				{
					ActionDebugger.Log(owner, owner, "'{0}' received damage from '{1}' from outside of the Agent's LOS", owner.RichTextName, dd.source.RichTextName);

					return;
				}
				// If no weapon, do nothing. Also prevents the proceeding line
				// from returning an unexpected result.
				else if (weapon.Weapon == null)
				{
					ActionDebugger.Log(owner, owner, "'{0}' has no weapon", owner.RichTextName);
					return;
				}
				else if (!weapon.IsInMaxRange(dd.source.Entity.Position))
				{
					ActionDebugger.Log(owner, owner, "'{0}' is not in range of '{1}'", owner.name, dd.source.RichTextName);
					return;
				}


				// Log it
				ActionDebugger.Log(owner, owner, "'{0}' is now targeting '{1}' and beginning an Attack Action.", owner.RichTextName, dd.source.RichTextName);

				// Start attacking using Attack Target
				owner.Target = dd.source.Entity.Position;
			
				// AttackTargetAction is constructed from the owner alone, so the target is handed
				// over through owner.Target and owner.TargetEntity.
				owner.TargetEntity = dd.source.Entity;
				Override(new AttackTargetAction(owner));
			}
		}


		public override void Override(CommandAction action)
		{
			// OnDamaged and Update also leave through Override, so the handler is detached on
			// those hand-offs too.
			health.DamagedEvent -= OnDamaged;

			base.Override(action);
		}

		public override void Cancel()
		{
			health.DamagedEvent -= OnDamaged;
			base.Cancel();
		}

		protected override void Complete()
		{
			health.DamagedEvent -= OnDamaged;

			base.Complete();
		}
		

		public override void Update()
		{
			// Tick the attack detector
			if (weapon.Weapon != null
				&& fireAtWill.GetValue())
			{
				// As soon as fire-at-will is on and a weapon is held, the idle action is replaced
				// by the weapon's passive attack action.
				Override(weapon.Weapon.GetPassiveAttackAction(owner));
			}

		}


		protected override void VerifyLegalTransition(CommandAction action)
		{
			ValidateTransition<CrewIdleAction>(action);
		}
	}
}
