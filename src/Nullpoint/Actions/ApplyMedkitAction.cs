/*
 * Runs a crew member's medkit heal on a target's health module as one command action. The
 * constructor caches the medkit slot, the item as a MedKitItem, the owner's optional GUI and the
 * target's CompoundEntity. Start checks the target, opens a GUI interaction, stops pathing,
 * subscribes Complete to the target's HealComplete and then calls ApplyMedkit. Update cancels on
 * the target's death or when the owner strays beyond the medkit's use radius, and otherwise
 * mirrors heal progress into the GUI. Cancel, Override and Complete each detach HealComplete and
 * close the GUI interaction, reporting success only from Complete.
 */
using UnityEngine;

using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Environment;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Each IIllegalTransition interface names an action type, here the deploy-mode actions, that
    /// this action's transition check treats as illegal.
    /// </summary>
    public class ApplyMedkitAction
        : CommandAction<CrewAgentBehaviors>
        , IIllegalTransition<EnterDeployAction>
        , IIllegalTransition<DeployAction>
        , IIllegalTransition<DeployedApplyMedkitAction>
        , IIllegalTransition<DeployedReloadAction>
        , IIllegalTransition<DeployedDropItemAction>
        , IIllegalTransition<DeployedAttackAction>
    {
        public const float HEAL_RANGE_SQR = 1f;


        RENNOTIA.Nullpoint.Inventory.InventorySlot medkitSlot;
        /// <summary>
        /// medkit is read only for its useOnRadius, in Update's range check.
        /// </summary>
        MedKitItem medkit;
        HealthModule target;

        GUIModule entityGUI;

        CompoundEntity targetEntity;


        public ApplyMedkitAction(
            CrewAgentBehaviors owner,
            RENNOTIA.Nullpoint.Inventory.InventorySlot medkitSlot,
            HealthModule target)
            : base(owner)
        {
            this.medkitSlot = medkitSlot;

            this.medkit = medkitSlot.Item as MedKitItem;

            this.target = target;

            if (owner.Entity.gui != null)
            {
                entityGUI = owner.Entity.gui;
            }

            // targetEntity stays null when the target's entity is not a CompoundEntity, and Start
            // cancels in that case.
            this.targetEntity = target.Entity as CompoundEntity;
        }

        // No Interrupting of a heal
        public override bool IsChainable { get { return true; } }



        public override void Start()
        {
            base.Start();

            if (targetEntity == null)
            {
                Debug.LogError("No target CompoundEntity!");
                Cancel();
                return;
            }


            // A target at exactly full health, CurrentHealthPercent() of 1, is refused before any
            // GUI interaction or medkit use starts.
            if (target.CurrentHealthPercent() == 1)
            {
                Cancel();
                return;
            }



            if (entityGUI != null)
            {
                entityGUI.StartNewInteraction();
            }

            // Any A* move in progress is cancelled so the heal starts from the current position.
            owner.Entity.agent.CancelAStarMove();

            // The handler is attached before ApplyMedkit so a HealComplete raised from within that
            // call still reaches Complete.
            target.HealComplete += Complete;

            target.ApplyMedkit(medkitSlot, owner.Entity.inventory);
        }



        public override void Cancel()
        {
            if (entityGUI != null)
            {
                entityGUI.CompleteInteraction(false);
            }

            // The heal in progress on the target is stopped before the handler is detached.
            target.CancelHeal();

            target.HealComplete -= Complete;
            base.Cancel();
        }



        public override void Override(CommandAction action)
        {
            if (entityGUI != null)
            {
                entityGUI.CompleteInteraction(false);
            }

            target.CancelHeal();

            target.HealComplete -= Complete;
            base.Override(action);
        }



        /// <summary>
        /// Reached through HealComplete; it reports the GUI interaction as successful and detaches
        /// itself before the base completion.
        /// </summary>
        protected override void Complete()
        {
            if (entityGUI != null)
            {
                entityGUI.CompleteInteraction(true);
            }

            target.HealComplete -= Complete;
            base.Complete();
        }



        public override void Update()
        {
            // If the target has died, cancel back out of the heal
            if (target.IsDead())
            {
                Cancel();
                return;
            }


            // If the person being used on is not the crew, test if the owner is within range of the target
            if (targetEntity != owner.Entity)
            {
                // Squared distances avoid a square root: with useOnRadius 2 the limit is 4, so
                // feet 2.5 units apart (6.25) cancel the heal.
                if ((owner.Entity.agent.GetFeetPosition() - targetEntity.agent.GetFeetPosition()).sqrMagnitude > medkit.useOnRadius * medkit.useOnRadius)
                {
                    Cancel();
                    return;
                }
            }


            if (entityGUI != null)
            {
                entityGUI.SetInteractionProgress(target.Progress);
            }
        }


        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<ApplyMedkitAction>(action);
        }
    }
}
