/*
 * Runs the timed exit from a deployed stance. Start resets the LoS markers, stops the weapon from
 * firing and opens a progress bar. Update then advances a timer every frame until the penalty has
 * elapsed. Complete hands heading control back to the agent, lets the weapon fire again and closes
 * the bar as successful, while Cancel also lets the weapon fire but closes the bar as failed. The
 * penalty comes from the weapon item when a weapon is equipped and otherwise from the entity's
 * deployment time.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Action that clears the LoS markers of the deployed stance and then gives the weapon back to the agent
    /// </summary>
    public class ExitDeployAction : CommandAction<Behavior.CrewAgentBehaviors>, IIllegalTransition<EnterDeployAction>, IIllegalTransition<ExitDeployAction>
	{
		//MANAGERS
		private Modules.LoSManager _losManager;
		private Modules.MovableAgent _agentMotor;

        //TARGET BEARING
        public Vector3 orientation;

        //GUI MODULE
        private Modules.GUIModule gui;

        //FOR TIMELINE PENALTY
        private Modules.WeaponModule _weapon;

        /// <summary>
        /// Only valid after Start has run, because Start first takes the stats value and then
        /// replaces it with the weapon item's undeployment penalty when a weapon exists.
        /// </summary>
        private float penalty;                                              //how long in seconds it should take to undeploy
        /// <summary>
        /// Reset to zero in Start, so a restarted action begins again with an empty bar.
        /// </summary>
        private float t;                                                    //what is the current delta time
        /// <summary>
        /// When true, Update completes on its first call without touching the timer or the progress
        /// bar.
        /// </summary>
        private bool bypassPenalty;                                         //skip the undeployment timer

        /// <summary>
        /// Stop aiming at the current targeted entity and set the internal state to agent not deployed
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="bypassPenalty"></param>
        public ExitDeployAction(Behavior.CrewAgentBehaviors owner, bool bypassPenalty = false) : base(owner)
        {
            // Module references are read from the owner's entity once, at construction.
            this.bypassPenalty = bypassPenalty;
            _weapon = owner.Entity.weaponMod;
            _agentMotor = owner.Entity.agent;
            _losManager = owner.Entity.los_Manager;
            gui = owner.Entity.gui;
        }

        public override bool IsChainable
        {
            get { return true; }
        }

        /// <summary>
        /// Start the action and revert the LoS back to normal
        /// </summary>
        public override void Start()
        {
            base.Start();

            //undeploy time penatly
            penalty = owner.Entity.stats.DeploymentTime;
            t = 0.0f;

            //start the progress bar
            gui.StartNewInteraction();

            //weapon is not allowed to attack while undeploying
            if(_weapon.Weapon != null)
                _weapon.Weapon.SuppressFire(true);

            //if a weapon exists, determine penalty
            if (_weapon.Weapon != null)
                penalty = _weapon.Weapon.Item.UndeploymentPenalty;

            //clear the LoS matrix for getting rid of line of site markers
            _losManager.SetToStandard();
        }

        /// <summary>
        /// If this action is cancelled un-undeploy
        /// </summary>
        public override void Cancel()
        {
            if (_weapon.Weapon != null)
                _weapon.Weapon.SuppressFire(false);

            //If we undeploy and get cancelled by forced timeline advance
            gui.CompleteInteraction(false);

            _losManager.SetToStandard();       //if there's an override we need to disable LoS markers also.

            base.Cancel();
        }

        /// <summary>
        /// Override this action with another
        /// </summary>
        /// <param name="action"></param>
        public override void Override(CommandAction action)
        {
            // Records the replacing action in ExitAction instead of passing it to base.Override.
            ExitAction = action;
        }

        /// <summary>
        /// Finish undeployment, give the agent back control of his heading (sync orientation)
        /// </summary>
		protected override void Complete()
		{
	        // Orientation returns to Simple mode before the motor leaves its deployed state.
	        _agentMotor.OrientMode = Modules.MovableAgent.OrientModeType.Simple;
            _agentMotor.ExitDeploy();
            //assumption: the weapon module exist, therefore the weapon it self will also exist.
            if( _weapon.Weapon != null )
                _weapon.Weapon.SuppressFire(false);

			// Closes the progress bar as a success, where Cancel passes false.
			gui.CompleteInteraction(true);
            base.Complete();
		}

        /// <summary>
        /// Advance the undeployment timer and complete when it runs out
        /// </summary>
        public override void Update()
        {
            // With the bypass set, the penalty timer is skipped and the action completes on its
            // first Update.
            if(bypassPenalty)
            {
                Complete();
                return;
            }

            t += Time.deltaTime;
            // Progress is the elapsed fraction clamped to 0..1. For example, a 2 s penalty with
            // 0.5 s frames gives 0.25, 0.5, 0.75 and then 1.0 on the fourth frame, which completes
            // the action. A zero penalty makes t / penalty infinite for any positive t, which
            // clamps to 1 and completes at once.
            var progress = Mathf.Clamp01(t / penalty);
            gui.SetInteractionProgress(progress);

            if (progress >= 1.0f)
                Complete();
        }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            // Checks an incoming action through CommandAction.ValidateTransition, typed with this
            // class.
            CommandAction.ValidateTransition<ExitDeployAction>(action);
        }

    }

    public class DeployTransitionAction
    {}
}
