/*
 * Reloads the equipped weapon over time, either from a chosen inventory slot or, with a null slot,
 * through weaponModule.Reload(null). Start exits early on a full clip, then opens the progress
 * bar, raises the Reloading animator flag and subscribes Complete and Cancel to the module's
 * reload result events before asking it to reload. Update mirrors the module's Progress into the
 * bar. Every exit goes through Exit, which cancels the module's reload on early exits, closes the
 * bar and detaches both events.
 */
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Inventory;

namespace RENNOTIA.Nullpoint.Actions
{
	/// <summary>
	/// Reload weapon by timer
	/// </summary>
	public class ReloadAction : CommandAction<Behavior.CrewAgentBehaviors>, IIllegalTransition<EnterDeployAction>, IIllegalTransition<DeployAction>, IIllegalTransition<DeployedApplyMedkitAction>, IIllegalTransition<DeployedReloadAction>, IIllegalTransition<DeployedDropItemAction>, IIllegalTransition<DeployedAttackAction>
	{
	    private WeaponModule weaponModule;
		private GUIModule entityGUI;//Shows the reload progress

		/// <summary>
		/// If a weapon is available from the inventory, that ammo will be fetched, otherwise a default ammo of the kind will be fetched
		/// </summary>
		private InventorySlot slot;

		public ReloadAction(CrewAgentBehaviors owner, InventorySlot slot) : base(owner)
		{
			weaponModule = owner.Entity.weaponMod;
			this.slot = slot;

			if (owner.Entity.gui != null)
				entityGUI = owner.Entity.gui;
		}

        public override bool IsChainable
        {
            get { return true; }
        }

        // Subscribe to the complete and cancel events of the weapon module before starting the reload timer
		public override void Start()
		{
			base.Start();

			// Expects an equipped weapon. A clip already at ClipSize cancels before any event or
			// animation state is set.
			if (weaponModule.Weapon.Ammo == weaponModule.Weapon.Item.ClipSize)
			{
				Cancel();
				return;
			}

			if(entityGUI != null)
				entityGUI.StartNewInteraction();

            owner.Entity.animationMod.AgentAnimator.SetBool("Reloading", true);

            //register events
			weaponModule.ReloadComplete += Complete;
			weaponModule.ReloadFailed += Cancel;                      

			//if no ammo available, cancel
            if (slot == null && !weaponModule.Reload(null))
                Cancel();
            else if (slot != null && !weaponModule.Reload(slot))
                Cancel();
            else
                Owner.Entity.agent.CancelAStarMove();
        }

        // Unsubscribe the weapon module events and cancel the reload
        public override void Cancel()
		{
			Exit(true);
			base.Cancel();
		}

		// Unsubscribe the weapon module events and cancel the reload
		public override void Override(CommandAction action)
		{
			Exit(true);
			base.Override(action);
		}

		// Unsubscribe the weapon module events and finish the reload
		protected override void Complete()
		{
			Exit(false);
			base.Complete();
		}

		public override void Update()
		{
			if (entityGUI != null)
				entityGUI.SetInteractionProgress(weaponModule.Progress);
		}

		/// <summary>
		/// Cancel and Override pass true, which stops the module's reload and marks the bar as
		/// failed. Complete passes false, which leaves the finished reload alone and marks the bar
		/// as successful.
		/// </summary>
		private void Exit(bool earlyExit)
		{
			if (earlyExit)
				weaponModule.CancelReload();

			if (entityGUI != null)
				entityGUI.CompleteInteraction(!earlyExit);

			//unregister events
			weaponModule.ReloadComplete -= Complete;
			weaponModule.ReloadFailed -= Cancel;

			owner.Entity.animationMod.AgentAnimator.SetBool("Reloading", false);
		}

        protected override void VerifyLegalTransition(CommandAction action)
        {
            CommandAction.ValidateTransition<ReloadAction>(action);
        }
	}
}
