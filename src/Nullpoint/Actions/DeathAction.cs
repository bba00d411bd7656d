/*
 * Performs an entity's death in a single Start call. It logs the cause, then removes the entity
 * from the systems that could still see, select, target or push it, turns the body into a ragdoll
 * and finally moves its GameObject to the dead-entity layer. Update does nothing and the action is
 * not chainable. Each optional module is null-checked, so a missing module only skips its own
 * step.
 */
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.SimpleSelect;
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions
{
	public class DeathAction : CommandAction<BasicBehaviors>
	{
        /// <summary>
        /// Passed as the second argument of the Scale call that shrinks the fog-of-war marker to
        /// zero.
        /// </summary>
        private const float LoSFadeOutSpeed = 2.0f;
        private CompoundEntity entity;
        private DamageData damageData;

		public DeathAction(BasicBehaviors owner, DamageData damageData) : base(owner)
		{
			entity = Owner.Entity;
			this.damageData = damageData;
		}

		public override bool IsChainable
		{
			get { return false; }
		}

		public override void Update()
		{
			
		}

		/// <summary>
		/// Kill the agent, set up ragdoll by disabling the CharacterController and the Hitbox collider, remove this agent
		/// from the CrewManager, deselect it, drop its inventory and clear the targets of its behavior.
		/// </summary>
		public override void Start()
		{
			base.Start();

            // Bleed-out takes precedence over a known source, and a missing source without
            // bleed-out is logged as undetermined.
            if (damageData.fromBleedOut)
                ActionDebugger.Log(owner, owner, "'{0}' died from bleed out!", new object[] { owner.RichTextName });
            else if(damageData.source != null)
                ActionDebugger.Log(owner, owner, "'{0}' died from damage by '{1}'", new object[] { owner.RichTextName, damageData.source.RichTextName });
            else
                ActionDebugger.Log(owner, owner, "'{0}' died from undetermined damage", new object[] { owner.RichTextName });

			//remove from the current crew management
		    if (CrewManager.current.Contains(entity))
		    {
		        // Guarded by Contains, so an entity outside the current crew skips only this step.
		        CrewManager.current.RemoveFromCrew(entity);
		    }

			//set the entity's visibility to invisible from other's LOS managers
            entity.ChangeVisibilityLayer(VisibleEntity.Invisible);

            // Casualties are recorded by stats name, so entities without stats are not counted.
            if (entity.stats != null)
                LevelDirector.Instance.UpdateCasualties(entity.stats.Name);

			//remove this agent from other fow managers
            owner.Entity.RemoveFromAllLOS();

            if (entity.fow != null)
                entity.fow.marker.Scale(0f, LoSFadeOutSpeed);			//if this agent has fow marker, get rid of it

            if (entity.controller != null)
            {
                entity.controller.enabled = false;				//stop letting the character controller push the agents around
            }

            if (entity.hitbox != null)
            {
                entity.hitbox.Collider.enabled = false;			    //allow for a more realistic ragdoll (for play purposes only)
            }

            if (entity.ragdollMod != null)
            {
                entity.ragdollMod.ConvertToRagdoll();			//swtich off the animator and enable more joints
            }

            #region Removing/Hiding entities
            if (entity.agent != null)
                entity.agent.Kill();

            // Die is called only when health does not already report death, so an entity killed
            // through its health module is not killed a second time.
            if (entity.healthMod != null && !entity.healthMod.IsDead())
                entity.healthMod.Die();

            if (entity.selectableMod != null)
            {
                // The entity leaves the current selection before it is made unselectable.
                Selections.RemoveSelection(entity.selectableMod);
                entity.selectableMod.SetSelectable(false);
            }

            //make the inventory drop it's contents
            if (entity.inventory != null)
            {
                entity.inventory.DropAll();
            }

            //flush the LoS nodes it's occupying
            if (entity.los_Manager != null)
            {
                entity.los_Manager.SetToDead();
            }

            if (entity.gui != null)
                entity.gui.UnRegisterPortrait();
            #endregion

            #region Removing/Stopping behavior module
            if (entity.behavior != null) 
            {
                entity.behavior.Target = null;
                entity.behavior.TargetEntity = null;
            }
            #endregion

            // The layer changes last, after every module has been shut down.
            Owner.gameObject.layer = Layer.DeadEntity;
		}

        protected override void VerifyLegalTransition(CommandAction action)
        {
            CommandAction.ValidateTransition<DeathAction>(action);
        }
    }
}
