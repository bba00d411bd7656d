/*
 * Hands the item in one of the owner's inventory slots to another entity's inventory, optionally
 * into a preferred slot, in a single step. Start cancels when the recipient is too far away or
 * dead. Otherwise it stops movement, performs the trade and completes, so Update has nothing to
 * do.
 */
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Actions
{
	/// <summary>
	/// Trade/Swap Action for passing an item to an entity
	/// </summary>
	public class TradeAction : CommandAction<Behavior.CrewAgentBehaviors>, IIllegalTransition<EnterDeployAction>, IIllegalTransition<DeployAction>, IIllegalTransition<DeployedApplyMedkitAction>, IIllegalTransition<DeployedReloadAction>, IIllegalTransition<DeployedDropItemAction>, IIllegalTransition<DeployedAttackAction>
	{
		/// <summary>
		/// Compared against a squared distance, so the real reach is the square root of 2.0, about
		/// 1.41 units. Members 1.2 units apart give 1.44 and can trade, while 1.5 units apart give
		/// 2.25 and the action cancels.
		/// </summary>
		public const float TRADE_RANGE_SQR = 2.0f;

		private int _slot;										//what's the slot we are trading from
		private CompoundEntity _recipient;						//the person who we are trading with's game object
		private Inventory.InventoryModule _recipientInventory;	//the person who we are trading with's inventory component
		private int? _slotPreference;							//target slot

		public TradeAction(CrewAgentBehaviors owner, int slot, CompoundEntity recipient, Inventory.InventoryModule recipientInventory, int? slotPreference) : base(owner)
		{
			_slot = slot;
			_recipient = recipient;
			_recipientInventory = recipientInventory;
			_slotPreference = slotPreference;
		}

		public override bool IsChainable
		{
			get { return true; }
		}

		public override void Start()
		{
			base.Start();

			//if target is too far for swap
			if ((Owner.transform.position - _recipient.transform.position).sqrMagnitude > TRADE_RANGE_SQR || (_recipient.healthMod && _recipient.healthMod.IsDead()))
			{
				// Reached when the recipient is too far or its health module reports death. A
				// recipient without a health module is never counted as dead.
				Cancel();
				return;
			}

			Owner.Entity.agent.CancelAStarMove();

			// The trade happens in the same call as the range check, so the distance cannot change
			// between the check and the hand-over.
			Owner.Entity.inventory.Trade(_slot, _recipientInventory, _slotPreference);

			Complete();
		}

		public override void Update()
		{
		}

        protected override void VerifyLegalTransition(CommandAction action)
        {
            CommandAction.ValidateTransition<TradeAction>(action);
        }
    }
}
