/*
 * Runs a one-shot teardown when an entity dies, and is built with an empty set of exit conditions.
 * Start removes the entity from the crew, hides it, records a casualty by its stats name, and
 * disables its controller and hitbox collider. It then turns the body into a ragdoll, kills the
 * agent, makes sure the health module counts it as dead, and removes its selection. Last, it drops
 * its inventory, marks its line-of-sight as dead, unregisters its portrait and clears its behavior
 * target. Each optional module is null-checked, so entities that lack one skip that step.
 */
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class DeathAction : NpAction
    {
        CompoundEntity entity;
        public DeathAction(AIBehaviors actor, RENNOTIA.Behavior.Nodes.ActionBehaviorNode node) : base(actor, new RENNOTIA.Behavior.BehaviorExitCondition[0], node)
        {
            entity = actor.Entity;
        }

        public override void Start()
        {
            base.Start();

            if(entity.losDependentRenderer != null)
            {
                entity.losDependentRenderer.Disable();
            }

            if (CrewManager.current.Contains(entity))
            {
                CrewManager.current.RemoveFromCrew(entity);
            }

            entity.ChangeVisibilityLayer(VisibleEntity.Invisible);
            if(entity.stats != null)
            {
                LevelDirector.Instance.UpdateCasualties(entity.stats.Name);
            }
            if(entity.controller != null)
            {
                entity.controller.enabled = false;
            }
            if(entity.hitbox != null)
            {
                entity.hitbox.Collider.enabled = false;
            }
            if (entity.ragdollMod != null)
            {
                entity.ragdollMod.ConvertToRagdoll();
            }
            if (entity.agent != null)
            {
                entity.agent.Kill();
            }
            // Die is only called when the health module does not already report the entity as
            // dead, so a death that started in the health module is not run twice.
            if(entity.healthMod != null && !entity.healthMod.IsDead()){
                entity.healthMod.Die();
            }
            if(entity.selectableMod != null)
            {
                Selections.RemoveSelection(entity.selectableMod);
                entity.selectableMod.SetSelectable(false);
            }
            if (entity.inventory != null)
            {
                entity.inventory.DropAll();
            }
            if(entity.los_Manager != null)
            {
                entity.los_Manager.SetToDead();
            }
            if(entity.gui != null)
            {
                entity.gui.UnRegisterPortrait();
            }
            if(entity.behavior != null)
            {
                entity.behavior.Target = null;
                entity.behavior.TargetEntity = null;
            }

            // These last two steps run for every entity with no null check. The layer change to
            // DeadEntity takes the body out of anything that filters on the living entity layers.
            entity.RemoveFromAllLOS();
            entity.gameObject.layer = Layer.DeadEntity ;
        }
    }
}
