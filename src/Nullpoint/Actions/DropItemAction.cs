/*
 * Drops the item in one inventory slot next to the crew member and finishes in the same call that
 * starts it, after stopping any path movement. Update has nothing to do because the action never
 * stays running.
 */
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Environment;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Action that drops an item from the inventory (sets the parent as inventory)
    /// </summary>
    public class DropItemAction : CommandAction<Behavior.CrewAgentBehaviors>, IIllegalTransition<EnterDeployAction>, IIllegalTransition<DeployAction>, IIllegalTransition<DeployedApplyMedkitAction>, IIllegalTransition<DeployedReloadAction>, IIllegalTransition<DeployedDropItemAction>, IIllegalTransition<DeployedAttackAction>
    {
		private Inventory.InventoryModule inventory;
        private Inventory.InventorySlot slot;						//inventory item slot

        public DropItemAction(Behavior.CrewAgentBehaviors owner, InventorySlot slot) : base(owner)
        {
            this.inventory = owner.Entity.inventory;
            this.slot = slot;
        }

		public override bool IsChainable
		{
			get { return true; }
		}

		public override void Start()
		{
            base.Start();

            // Path movement stops before the drop point is taken from the current transform.
            Owner.Entity.agent.CancelAStarMove();

			// The offset is a random horizontal direction scaled to 1.5 times the controller
			// radius, so a radius of 0.4 places the item 0.6 units from the centre.
			Vector3 offset = new Vector3(Random.Range(-1.0f, 1.0f), 0.0f, Random.Range(-1.0f, 1.0f)).normalized * (owner.Entity.controller.radius * 1.5f);
			// The drop point is raised by half the controller height, so the item starts at
			// mid-body height.
			inventory.Drop(slot, Owner.transform.position + Vector3.up * owner.Entity.controller.height / 2.0f + offset);

			Complete();
		}

		public override void Update()
		{

		}

		protected override void VerifyLegalTransition(CommandAction action)
		{
			CommandAction.ValidateTransition<DropItemAction>(action);
		}
    }
}
