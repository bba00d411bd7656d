/*
 * Applies a medkit from an inventory slot to a target's health module while the crew member stays
 * deployed. Start checks the target, opens an optional GUI interaction and subscribes Complete to
 * the target's HealComplete before calling ApplyMedkit; it leaves the agent's pathing untouched.
 * Update cancels on the target's death or when the owner's feet are beyond the medkit's use radius
 * from the target's, and otherwise forwards heal progress to the GUI. Cancel, Override and
 * Complete each detach HealComplete and close the interaction. Override also routes IExitDeploy
 * actions through an exit-deploy chain.
 */
using UnityEngine;

using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Managers;

namespace RENNOTIA.Nullpoint.Actions
{
    public class DeployedApplyMedkitAction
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
        public const float HEAL_RANGE_SQR = 1f;

        RENNOTIA.Nullpoint.Inventory.InventorySlot medkitSlot;
        /// <summary>
        /// Supplies only useOnRadius, read every frame in Update's range check.
        /// </summary>
        MedKitItem medkit;
        HealthModule target;

        GUIModule entityGUI;

        CompoundEntity targetEntity;


        public DeployedApplyMedkitAction(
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

            // targetEntity is null when the target's entity is not a CompoundEntity; Start cancels
            // in that case.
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


            // A target at exactly full health, CurrentHealthPercent() of 1, is cancelled before
            // any GUI or medkit effect.
            if (target.CurrentHealthPercent() == 1)
            {
                Cancel();
                return;
            }



            if (entityGUI != null)
            {
                entityGUI.StartNewInteraction();
            }

            // Attaching before ApplyMedkit means a HealComplete raised from inside that call still
            // reaches Complete.
            target.HealComplete += Complete;

            target.ApplyMedkit(medkitSlot, owner.Entity.inventory);
        }



        public override void Cancel()
        {
            if (entityGUI != null)
            {
                entityGUI.CompleteInteraction(false);
            }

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

            // The heal is stopped and the handler removed before any hand-off, so a later
            // HealComplete no longer reaches this action's Complete.
            target.CancelHeal();

            target.HealComplete -= Complete;


            IExitDeploy exit = action as IExitDeploy;
            if (exit != null)
            {
                // For an IExitDeploy action, the step from exit.ExitDeploy(this) is chained ahead
                // of it; any other action is passed to the base unchanged.
                base.Override(CommandAction.CreateChain(exit.ExitDeploy(this), action));
            }
            else
            {
                base.Override(action);
            }
        }



        /// <summary>
        /// Reached through HealComplete; the GUI interaction closes as successful.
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
                // Squared distances avoid a square root: with useOnRadius 1.5 the limit is 2.25,
                // so feet 1.6 units apart (2.56) cancel the heal.
                if ((owner.Entity.agent.GetFeetPosition() - targetEntity.agent.GetFeetPosition()).sqrMagnitude > medkit.useOnRadius * medkit.useOnRadius)
                {
                    Cancel();
                    return;
                }
            }

            // The GUI shows the target's own heal progress each frame.
            if (entityGUI != null)
            {
                entityGUI.SetInteractionProgress(target.Progress);
            }
        }


        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<DeployedApplyMedkitAction>(action);
        }
    }
}
