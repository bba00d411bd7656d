/*
 * Drops one inventory slot's item beside a deployed crew member and finishes at once. Start
 * computes a random horizontal offset, drops the item at chest height plus that offset, and calls
 * Complete in the same call, so Update has nothing to do. Override either chains an exit-deploy
 * step ahead of an IExitDeploy action, or sets the new action as the exit action and completes.
 */
using System;

using UnityEngine;
using Pathfinding;

using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Managers;

namespace RENNOTIA.Nullpoint.Actions
{
    public class DeployedDropItemAction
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
        InventoryModule inventory;

        InventorySlot slot;


        public DeployedDropItemAction(CrewAgentBehaviors owner, InventorySlot slot)
            : base(owner)
        {
            inventory = owner.Entity.inventory;

            this.slot = slot;
        }

        public override bool IsChainable { get { return true; } }

        public override void Start()
        {
            // The drop point is a random XZ direction scaled to 1.5 × the controller radius, so
            // radius 0.4 gives an offset of 0.6 units, added to the owner's position raised by
            // half the controller height.
            base.Start();

			// Calculate random offset vector parallel to the ground plane
            Vector3 randomOffset = new Vector3(
				UnityEngine.Random.Range(-1f, 1f), 
				0, 
				UnityEngine.Random.Range(-1f, 1f))
				.normalized * (owner.Entity.controller.radius * 1.5f);


			// Drop the item from the character's chest
            inventory.Drop(slot, Owner.transform.position
				+ (Vector3.up * (owner.Entity.controller.height / 2))
				+ randomOffset
				);


			// Complete runs within Start, so the drop takes no frames.
			Complete();
        }

        public override void Override(CommandAction action)
        {
            IExitDeploy exit = action as IExitDeploy;
            if (exit != null)
            {
                base.Override(CommandAction.CreateChain(exit.ExitDeploy(this), action));
            }
            else
            {
                // A non-exit action is not overridden directly; it becomes ExitAction and is
                // handed over through the completion path.
                ExitAction = action;
                Complete();
            }
        }



        public override void Update()
        {
        }


        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<DeployedDropItemAction>(action);
        }
    }
}
