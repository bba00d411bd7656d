/*
 * Each Update first checks the weapon and the target. With no weapon, the action cancels back to
 * the owner's default action. With no target, or a dead one, it completes so the chain moves on.
 * Otherwise the unit attacks when in ideal range, or asks for a move toward the target. Attack
 * stops any path move (a ranged unit's only once its line of sight is clear), switches the motor to
 * focus mode, and fires only once the unit faces within the weapon's attack angle. Ranged weapons
 * also need a clear line of sight and fall back to moving when it is blocked.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Any BasicBehavior (or Entity, for that matter) can attempt to attack a VisibleEntity target.
    /// Functionally important to the AI, but also one of the keystones to implementing the Nullpoint
    /// Wars action framework.
    /// 
    /// Most importantly, this incurs usage of the WeaponModule (and according Weapon attachment) to 
    /// actually deal damage with.
    /// </summary>
    public class AttackTargetAction : CommandAction<Behavior.BasicBehaviors>,
		IIllegalTransition<EnterDeployAction>,
		IIllegalTransition<DeployAction>,
		IIllegalTransition<DeployedApplyMedkitAction>,
		IIllegalTransition<DeployedReloadAction>,
		IIllegalTransition<DeployedDropItemAction>,
		IIllegalTransition<DeployedAttackAction>
	{
		/// <summary>
		/// Taken from the owner's entity once in the constructor and not refreshed afterwards.
		/// </summary>
		protected WeaponModule _weaponModule;
		protected MovableAgent _agentMotor;

		/// <summary>
		/// Not read: ToString's range readout takes the owner's Target, and Attack uses a local
		/// variable of the same name.
		/// </summary>
		protected Transform target;
		protected DestructableEntity myTargetEntity;

		public AttackTargetAction(Behavior.BasicBehaviors owner) : base(owner)
		{
			_weaponModule = owner.Entity.weaponMod;
			_agentMotor   = owner.Entity.agent;
		}

		//////////////////////////////////////////////////////////////////////////////

		#region Legality 
		
		public override bool IsChainable
		{
			// Returning true lets SetExitAction link a following action after this one.
			get { return true; }
		}
		#endregion

		public override string ToString()
		{
			return base.ToString() + ": OrientMode=" + _agentMotor.OrientMode + "\nInMaxRange=" + _weaponModule.IsInMaxRange(Owner.Target);
		}

		//////////////////////////////////////////////////////////////////////////////

		public override void Start()
		{
			base.Start();

	        // No target ends the action as Update would; a target without a health module is treated as alive.
	        if (Owner.TargetEntity == null || (Owner.TargetEntity.healthMod != null && Owner.TargetEntity.healthMod.IsDead()))
	        {
	            Complete();
	            // Complete has already started the next action, so nothing more may run here.
	            return;
	        }
		}

		//////////////////////////////////////////////////////////////////////////////

		public override void DrawGizmos()
		{
			
			if (Owner.TargetEntity == null)
			{
				return;
			} 

			// A new random colour on every draw makes the marker flicker, which sets it apart from
			// other gizmos.
			Gizmos.color = new Color(Random.value, Random.value, Random.value, 1);
			Gizmos.DrawSphere(Owner.TargetEntity.TargetingPosition.position, 0.25f);
		}

		public override void Update()
		{
	        if (_weaponModule != null && _weaponModule.Weapon != null)
	        {
	           if (Owner.TargetEntity == null || (Owner.TargetEntity.healthMod != null && Owner.TargetEntity.healthMod.IsDead()))
	            {
	                Complete();
	                return;
	            }

	            // Ideal range decides whether to fire or to close the distance; the facing and
	            // line-of-sight checks come later, in Attack.
	            if (_weaponModule.IsInIdealRange(Owner.TargetEntity.Position))
	            {
	                Attack();
	            }
	            else
	            {
	                HandleOutOfRange();
	            }

	        }
	        else
	        {
	            ActionDebugger.Log(owner, owner, "'{0}' has no Weapon!", owner.RichTextName);
	            // Cancel replaces this action with the owner's default, so any chained exit
	            // actions are dropped.
	            Cancel();
	        }
		}

		protected virtual void Attack()
		{
			if (Owner.TargetEntity == null || _weaponModule.Weapon == null)
			{
				ActionDebugger.Log(owner, owner, "'{0}' cannot perform {1} because the TargetEntity or WeaponController has become null.", owner.RichTextName, RichTextName);
				return;
			}

			// A pending path move is stopped so the unit holds position while it attacks; a ranged
			// unit whose line of sight is blocked keeps moving until it is clear.
			if (_agentMotor.MoveState == MovableAgent.MoveStateType.Moving && (_weaponModule.Weapon.IsMelee || _weaponModule.DoLineOfSightRaycast(_weaponModule.GetIdealTargetTransform(Owner.TargetEntity).position)))
			{
				_agentMotor.CancelAStarMove();
			}

			_agentMotor.OrientMode = MovableAgent.OrientModeType.Focus;
			_agentMotor.Focus(Owner.TargetEntity);

			// Until the agent has turned far enough, nothing fires. The next Update tries again
			// after Focus has turned it further.
			if (_agentMotor.WithinAngle(Owner.TargetEntity.Position, _weaponModule.Weapon.Item.AttackAngle))
			{
				var target = _weaponModule.GetIdealTargetTransform(Owner.TargetEntity); 
				// Melee attacks skip the line-of-sight raycast.
				if (_weaponModule.Weapon.IsMelee)
				{
					_weaponModule.SimpleAttack(target);
				}
				else if (_weaponModule.DoLineOfSightRaycast(target.position))
				{
					_weaponModule.SimpleAttack(target);
				}
				else
				{
					HandleOutOfRange();
				}
			}
		}

		protected virtual void HandleOutOfRange()
		{
			// A move is requested only when the agent is not Locked and has no request pending, so
			// calling this every frame does not pile up moves.
			if (_agentMotor.MoveState != MovableAgent.MoveStateType.Locked && !_agentMotor.MoveRequestPending)
			{
				_agentMotor.StartNewMove(Owner.TargetEntity.Position.position);
			}
		}

		//////////////////////////////////////////////////////////////////////////////

		#region CommandAction Specification
		
		protected override void VerifyLegalTransition(CommandAction action)
		{
			// Every incoming action is checked against this class as the target type.
			ValidateTransition<AttackTargetAction>(action);
		}
		#endregion
    }
}
