/*
 * Reloads the equipped weapon while deployed, showing progress through the optional GUI. Start
 * cancels on a full clip; otherwise it opens a GUI interaction, sets the Reloading animator flag,
 * subscribes Complete and Cancel to the weapon module's ReloadComplete and ReloadFailed, and calls
 * Reload with the given slot. Every exit goes through the shared Exit helper, which cancels the
 * reload only on early exits, closes the GUI interaction with the matching success flag, detaches
 * both handlers and clears the animator flag. Override also chains an exit-deploy step before
 * IExitDeploy actions.
 */
using UnityEngine;

using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Actions
{
    public class DeployedReloadAction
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
        WeaponModule weaponModule;

        GUIModule entityGUI;

        Inventory.InventorySlot slot;


        public DeployedReloadAction(CrewAgentBehaviors owner, Inventory.InventorySlot slot)
            : base(owner)
        {
            weaponModule = owner.Entity.weaponMod;

            this.slot = slot;

            if (owner.Entity.gui != null)
            {
                entityGUI = owner.Entity.gui;
            }
        }

        public override bool IsChainable { get { return true; } }

        public override void Start()
        {
            base.Start();

            // Bail if we are trying to reload a full clip
            if (weaponModule.Weapon.Ammo == weaponModule.Weapon.Item.ClipSize)
            {
                // Cancel here runs Exit(true), so CancelReload is called and the Reloading flag
                // cleared even though no reload has begun.
                Cancel();
                return;
            }


            // Start a new GUI based action
            if (entityGUI != null)
            {
                entityGUI.StartNewInteraction();
            }


            owner.Entity.animationMod.AgentAnimator.SetBool("Reloading", true);

            // Handlers are attached before Reload so a completion or failure raised during that
            // call is still handled.
            weaponModule.ReloadComplete += Complete;
            weaponModule.ReloadFailed += Cancel;
            if (slot == null)
            {
                // A false return from Reload cancels at once, undoing the GUI, handler and
                // animator setup above.
                if (!weaponModule.Reload(null))
                {
                    Cancel();
                }
            }
            else
            {
                if (!weaponModule.Reload(slot))
                {
                    Cancel();
                }
            }
        }



        public override void Cancel()
        {
            Exit(true);

            base.Cancel();
        }



        public override void Override(CommandAction action)
        {
            // The reload is torn down before any hand-off, including the exit-deploy chain below.
            Exit(true);

            IExitDeploy exit = action as IExitDeploy;
            if (exit != null)
            {
                base.Override(CommandAction.CreateChain(exit.ExitDeploy(this), action));
            }
            else
            {
                base.Override(action);
            }
        }



        protected override void Complete()
        {
            Exit(false);

            base.Complete();
        }



        public override void Update()
        {
            if (entityGUI != null)
            {
                // Progress is read from the weapon module every frame.
                entityGUI.SetInteractionProgress(weaponModule.Progress);
            }
        }


        /// <summary>
        /// earlyExit is true from Cancel and Override and false from Complete; only early exits
        /// call CancelReload, and the GUI interaction closes as successful only when earlyExit is
        /// false.
        /// </summary>
        void Exit(bool earlyExit)
        {
            if (earlyExit)
            {
                weaponModule.CancelReload();
            }

            if (entityGUI != null)
            {
                entityGUI.CompleteInteraction(!earlyExit);
            }

            weaponModule.ReloadComplete -= Complete;
            weaponModule.ReloadFailed -= Cancel;

            owner.Entity.animationMod.AgentAnimator.SetBool("Reloading", false);
        }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<DeployedReloadAction>(action);
        }
    }
}
