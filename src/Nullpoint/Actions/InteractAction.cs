/*
 * Drives a timed interaction with an IEO. Start checks range, opens the progress bar, subscribes
 * to the IEO's completion and failure events and to the owner's damage event, stops movement,
 * turns the agent toward the object and asks the IEO to begin. While the action runs, Update
 * mirrors IEO.Progress into the bar, and the IEO ends the action by raising InteractionComplete or
 * InteractionFail. Every exit path after the range check unsubscribes the three handlers, releases
 * the IEO through the owner and restores the saved orientation mode and the Interacting animator flag.
 */
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;

namespace RENNOTIA.Nullpoint.Actions
{
	/// <summary>
	/// Action for interacting with an Interactable environment object
	/// </summary>
	public class InteractAction : CommandAction<Behavior.CrewAgentBehaviors>, IIllegalTransition<EnterDeployAction>, IIllegalTransition<DeployAction>, IIllegalTransition<DeployedApplyMedkitAction>, IIllegalTransition<DeployedReloadAction>, IIllegalTransition<DeployedDropItemAction>, IIllegalTransition<DeployedAttackAction>
	{
		private IEO IEO;                                                                //Target interactable entity
		private GUIModule entityGUI;
        private Modules.MovableAgent.OrientModeType oldOrientMode;                      // Old orientation mode to be restored at the end of the action

		public InteractAction(Behavior.CrewAgentBehaviors owner, IEO ieo) : base(owner)
		{
			IEO = ieo;

			// The GUI module is optional, and every later GUI call checks entityGUI for null.
			if (owner.Entity.gui != null)
				entityGUI = owner.Entity.gui;
		}

		public override bool IsChainable
		{
			get { return true; }
		}

		/// <summary>
		/// Subscribe to the interaction complete event and set the entity to focus to face the target throughout the duration of this action
		/// </summary>
		public override void Start()
		{
			base.Start();

			// Beyond interactionRange the action cancels before subscribing to any event or
			// touching the agent.
			if (Vector3.Distance(owner.Entity.Position.position, IEO.InteractPosition) > IEO.interactionRange)
			{
				base.Cancel();
				return;
			}

			if(entityGUI != null)
				entityGUI.StartNewInteraction();

			//Set up listeners
			owner.Entity.healthMod.DamagedEvent += OnDamaged;
			// Complete is attached directly, so the IEO finishing the interaction is what
			// completes this action.
			IEO.InteractionComplete += Complete;                       
			IEO.InteractionFail += OnInteractionFail;

            owner.Entity.animationMod.AgentAnimator.SetBool("Interacting", true);

			owner.Entity.agent.CancelAStarMove(); //Stop current movement

			owner.Entity.agent.Focus(IEO);		//Focus the entity on the IEO
            // The current mode is saved before switching to Focus, so DoExitCleanup can put it
            // back.
            oldOrientMode = owner.Entity.agent.OrientMode;
			owner.Entity.agent.OrientMode = MovableAgent.OrientModeType.Focus; 

			// Interact is called last, after every listener is in place, so a completion or
			// failure raised during the call still reaches this action.
			if (!IEO.Interact(Owner.Entity)) //Start the IEO interaction
			{
				//If interaction was not successfully begun, exit now
				Cancel();
			}
		}

        /// <summary>
        /// Bleed-out damage is ignored. Damage whose source entity matches the AI visibility mask
        /// replaces this action with the owner's default command action, while damage with no
        /// source leaves the interaction running.
        /// </summary>
        private void OnDamaged(DamageData dd)
        {
            if (dd.fromBleedOut)
                return;

            if (dd.source != null && dd.source.Entity.EvaluateMask(Visibility.AI))
            {
                Override(owner.GetDefaultCommandAction());
            }
        }

		/// <summary>
		/// A failure that carries a follow-up action hands control to it through Override, and a
		/// null action simply cancels.
		/// </summary>
		private void OnInteractionFail(CommandAction action)
		{
			ActionDebugger.Log(owner, IEO, "'{0}' failed to interact with '{1}'. This action will exit.", new object[] { owner.RichTextName, IEO.RichTextName });

			if (action == null)
				Cancel();
			else
				Override(action);
		}

		/// <summary>
		/// Cancel the interaction, inform the IEO that we are no longer using it and complete the action
		/// </summary>
		public override void Cancel()
		{
			if(entityGUI != null)
				entityGUI.CompleteInteraction(false);

			IEO.InteractionComplete -= Complete;
			IEO.InteractionFail -= OnInteractionFail;
            owner.Entity.healthMod.DamagedEvent -= OnDamaged;
			// Cancel informs the IEO through IEO.Cancel, whereas Override calls BreakInteraction
			// instead.
			IEO.Cancel(owner.Entity); //Clean up whats left

			DoExitCleanup();
			base.Cancel();
		}

		/// <summary>
		/// Cancel the interaction, inform the IEO that it was interrupted and complete the action
		/// </summary>
		/// <param name="action"></param>
		public override void Override(CommandAction action)
		{
			if (entityGUI != null)
				entityGUI.CompleteInteraction(false);

			IEO.InteractionComplete -= Complete;
			IEO.InteractionFail -= OnInteractionFail;
            owner.Entity.healthMod.DamagedEvent -= OnDamaged;
            IEO.BreakInteraction(Owner.Entity); //Interface tell that action was interrupted

			DoExitCleanup();
            base.Override(action);
		}

		/// <summary>
		/// Successfully complete the interaction with the IEO
		/// </summary>
		protected override void Complete()
		{
			if (entityGUI != null)
				entityGUI.CompleteInteraction(true);

            owner.Entity.healthMod.DamagedEvent -= OnDamaged;
			IEO.InteractionComplete -= Complete;
			IEO.InteractionFail -= OnInteractionFail;
			DoExitCleanup();
			base.Complete();
		}

		/// <summary>
		/// Update the GUI
		/// </summary>
		public override void Update()
		{
			// The bar shows the IEO's own Progress value rather than a local timer.
			if(entityGUI != null)
				entityGUI.SetInteractionProgress(IEO.Progress);
		}

		/// <summary>
		/// Shared by Cancel, Override and Complete. It releases the IEO through the owner, restores
		/// the orientation mode saved in Start and clears the Interacting animator flag.
		/// </summary>
		protected void DoExitCleanup()
		{
			owner.ReleaseIEO(IEO);

            // Reset the entity orientation change
            owner.Entity.agent.OrientMode = oldOrientMode;

            owner.Entity.animationMod.AgentAnimator.SetBool("Interacting", false);
        }

		protected override void VerifyLegalTransition(CommandAction action)
		{
			CommandAction.ValidateTransition<InteractAction>(action);
		}
	}
}
