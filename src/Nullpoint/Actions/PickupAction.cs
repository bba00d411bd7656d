/*
 * Picks up a PickupIEO in a single step. Start checks the distance to its interaction position and
 * asks it to interact. It completes at once on success, after stopping movement, and cancels when
 * out of range or refused. Cancel, Override and Complete all release the pickup through the owner.
 */
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;
using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Action is similar to Interact Action but requires no time and instantly completes, for picking stuff up
    /// </summary>
    public class PickupAction : CommandAction<Behavior.CrewAgentBehaviors>, IIllegalTransition<EnterDeployAction>, IIllegalTransition<DeployAction>, IIllegalTransition<DeployedApplyMedkitAction>, IIllegalTransition<DeployedReloadAction>, IIllegalTransition<DeployedDropItemAction>, IIllegalTransition<DeployedAttackAction>
    {
        private PickupIEO pickup;

        public PickupAction(CrewAgentBehaviors owner, PickupIEO ieo) : base(owner)
        {
            pickup = ieo;
        }

        public override bool IsChainable
        {
            get { return true; }
        }

        public override void Start()
        {
            base.Start();

            // Outside interactionRange the action cancels without calling Interact.
            if (Vector3.Distance(owner.Entity.Position.position, pickup.InteractPosition) > pickup.interactionRange)
            {
                Cancel();
                return;
            }

            if (!pickup.Interact(Owner.Entity))
            {
                Cancel();
            }
            else
            {
                // Movement stops only after a successful pickup, so a refused one leaves any
                // current move running.
                owner.Entity.agent.CancelAStarMove();
                Complete();
            }
        }

        public override void Cancel()
        {
            owner.ReleaseIEO(pickup);
            base.Cancel();
        }

        public override void Override(CommandAction action)
        {
            owner.ReleaseIEO(pickup);
            base.Override(action);
        }

        protected override void Complete()
        {
            owner.ReleaseIEO(pickup);
            base.Complete();
        }

        public override void Update()
        {
        }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            CommandAction.ValidateTransition<PickupAction>(action);
        }
    }
}
