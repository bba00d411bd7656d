using System;

using UnityEngine;

using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Actions
{
	/// <summary>
	/// Represents entering the deployment state for a Crew Member.
	/// Use instead of DeployAction when entering the deploy state.
	/// </summary>
	public class EnterDeployAction
		: CommandAction<CrewAgentBehaviors>
		, IIllegalTransition<DeployAction>
		, IIllegalTransition<DeployedApplyMedkitAction>
		, IIllegalTransition<DeployedReloadAction>
		, IIllegalTransition<DeployedDropItemAction>
		, IIllegalTransition<DeployedAttackAction>
		, IIllegalTransition<ExitDeployAction>
	{
		LoSManager _losManager;
        MovableAgent _agentMotor;
		public Vector3 orientation;

		GUIModule gui;
        WeaponModule _weapon;

		float penalty;
        float t;
		bool deploy;

		bool bypassPenalty;

		public EnterDeployAction(CrewAgentBehaviors owner, Vector3 orientDirection, bool bypassPenalty = false)
			: base(owner)
		{
			this.bypassPenalty = bypassPenalty;
			orientation = orientDirection;
			_weapon = owner.Entity.weaponMod;
			_agentMotor = owner.Entity.agent;
			_losManager = owner.Entity.los_Manager;
			gui = owner.Entity.gui;
		}

		public override bool IsChainable { get { return true; } }

		public override void Start()
		{
			base.Start();
			penalty = owner.Entity.stats.DeploymentTime;
			t = 0.0f;

			gui.StartNewInteraction();

			// Cancel Attacks
			if (_weapon.Weapon != null)
			{
				_weapon.Weapon.SuppressFire(true);
			}

			// Set Orientation
			_agentMotor.SetTargetOrientation(orientation);

			// Cancel any target rotation in progress
			_agentMotor.OrientMode = MovableAgent.OrientModeType.Fixed;
			
			// Inform the agent of the new deployment
			_agentMotor.EnterDeploy();

			// Change the LoS
			_losManager.SetToDeploy();

			if (_weapon.Weapon != null)
			{
				penalty = _weapon.Weapon.Item.DeploymentPenalty;
			}
		}


		public override void Cancel()
		{
			// Cancel
			if (_weapon.Weapon != null)
			{
				_weapon.Weapon.SuppressFire(false);
			}

			gui.CompleteInteraction(false);

			_losManager.SetToStandard();

			base.Cancel();
		}

		public override void Override(CommandAction action)
		{
			// Cancel Action Effects
			if (_weapon.Weapon != null)
			{
				_weapon.Weapon.SuppressFire(false);
			}
			
			_agentMotor.ExitDeploy();

			// Revert to simple every time of course
			_agentMotor.OrientMode = MovableAgent.OrientModeType.Simple;

			_losManager.SetToStandard();

			gui.CompleteInteraction(false);

			base.Override(action);
		}

		protected override void Complete()
		{
			// Cancel Action Effects
			if (_weapon.Weapon != null)
			{
				_weapon.Weapon.SuppressFire(false);
			}

			gui.CompleteInteraction(true);

			base.Complete();
		}


		public override void Update()
		{
			// Bail straight out if bypassing delay
			if (bypassPenalty)
			{
				Complete();
				return;
			}


			t += Time.deltaTime;

			// Clamp to 0 <= progress <= 1
			float progress = Mathf.Clamp01(t / penalty);

			gui.SetInteractionProgress(progress);


			// Once penalty has been exceeded, Deploy
			if (progress >= 1.0f)
			{
				Complete();
			}
			
		}

		protected override void VerifyLegalTransition(CommandAction action)
		{
			ValidateTransition<EnterDeployAction>(action);
		}
	}
}
