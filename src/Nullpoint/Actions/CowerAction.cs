/*
 * Puts a crew member into a huddled, non-turning state until another crew member acquires or
 * interacts with it. Start caches the LoS visibility mask and narrows it to Crew, sets the Huddled
 * animator flag, and makes the member acquirable through its CrewAcquisitionModule. Both Acquired
 * and the returned interaction object's InteractionComplete are routed to Complete. Complete
 * undoes these changes, asks CrewManager to stand the member up when the crew is non-empty, hides
 * the interaction object and restores the cached mask. Override only detaches the event handlers
 * before handing over.
 */
using UnityEngine;

using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Managers;

namespace RENNOTIA.Nullpoint.Actions
{
    public class CowerAction : CommandAction<CrewAgentBehaviors>
    {
        CrewAcquisitionModule crewAcquisition;
        LoSManager los;
        CrewMemberIEO ieo;
        /// <summary>
        /// Holds the mask in force before Start so Complete can put it back.
        /// </summary>
        Visibility cachedMask;

        public CowerAction(CrewAgentBehaviors owner)
            : base(owner)
        {
            crewAcquisition = owner.Entity.crewAcquisition;
            los = owner.Entity.los_Manager;
        }

        public override bool IsChainable { get { return false; } }

        public override void Start()
        {
            base.Start();

            // Set LOS Visibility determining interacting with a crew member to only Crew
            cachedMask = los.visibilityMask;
            los.visibilityMask = Visibility.Crew;

            // Disable turning, enable cowering animation
            owner.Entity.agent.DisableTurning();
            owner.Entity.animationMod.AgentAnimator.SetBool("Huddled", true);


            // GC and events from crew interaction
            los.GainedSight += OnGainedSight;
            los.LostSight += OnLostSight;

            crewAcquisition.Acquired += Complete;
            // SetAcquirable returns the interaction object whose InteractionComplete also ends
            // cowering; Complete and Override both dereference ieo, so it is set here in Start.
            ieo = crewAcquisition.SetAcquirable();
            ieo.InteractionComplete += Complete;
        }

        void OnGainedSight(VisibleEntity entity)
        {
        }

        void OnLostSight(VisibleEntity entity)
        {
        }



        protected override void Complete()
        {
            // GC
            los.GainedSight -= OnGainedSight;
            los.LostSight -= OnLostSight;

            ieo.InteractionComplete -= Complete;
            crewAcquisition.Acquired -= Complete;

            owner.Entity.animationMod.AgentAnimator.SetBool("Huddled", false);

            // CrewMemberStandup runs only when CrewManager reports at least one crew member.
            if (CrewManager.current.CrewSize > 0)
            {
                CrewManager.current.CrewMemberStandup(owner.Entity);
            }
            ieo.gameObject.SetActive(false);

            // Set LOS Visibility instead back to Agents for when he is no longer cowering
            los.visibilityMask = cachedMask;
            crewAcquisition.AcquireInProgress();

            base.Complete();
        }




        /// <summary>
        /// The base cancel is not reached, so cowering ends only through Complete or Override.
        /// </summary>
        public override void Cancel()
        {
            Debug.LogError("This action is not cancelable.");
        }



        /// <summary>
        /// Override only detaches the handlers; the animator flag, visibility mask and interaction
        /// object are left as they are.
        /// </summary>
        public override void Override(CommandAction action)
        {
            los.GainedSight -= OnGainedSight;
            los.LostSight -= OnLostSight;

            ieo.InteractionComplete -= Complete;
            crewAcquisition.Acquired -= Complete;


            base.Override(action);
        }



        public override void Update()
        {

        }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<CowerAction>(action);
        }
    }
}
