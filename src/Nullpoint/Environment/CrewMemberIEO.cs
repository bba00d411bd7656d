/*
 * A single-user interactable attached to a crew member, and Initialize records which
 * CompoundEntity it stands for. Interact claims it for one entity, raises Claimed and starts a
 * coroutine that fills Progress over interactionTime and then calls Complete. When the current
 * user breaks or cancels, user is cleared, and the coroutine then exits without completing.
 */
using System.Collections;
using RENNOTIA.Nullpoint.Environment;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {

    [RequireComponent(typeof(Rigidbody))]
    public class CrewMemberIEO : SingleAgentIEO {
        public CompoundEntity Entity { get; private set; }
        public void Initialize(CompoundEntity entity) {
            Entity = entity;
        }

        protected override void Awake() {
            base.Awake();
        }
        
        public override bool Interact(CompoundEntity entity) {
            // When the base class refuses the interaction, nothing is claimed and no coroutine
            // starts.
            if (!base.Interact(entity)) return false;

            user = entity;

            if (Claimed != null) {
                Claimed(user);	// Send out a callback to anybody that has subscribed.
            }
            StartCoroutine(TrackInteractionProgress());
            return true;
        }

        /// <summary>
        /// Checks every frame that the user is still set. Progress is elapsed over interactionTime,
        /// clamped to 0..1; for example, 0.5 s into a 2 s interaction gives 0.25.
        /// </summary>
        private IEnumerator TrackInteractionProgress() {
            float t = 0;
            while (t < interactionTime) {
                // If we've lost our user...
                if (user == null) {
                    Debug.Log("Coroutine early out!");
                    yield break;
                }
                t += Time.deltaTime;
                Progress = Mathf.Clamp01(t / interactionTime);
                yield return null;
            }
            Complete();
        }

        public override void BreakInteraction(CompoundEntity entity) {
            base.BreakInteraction(entity);
            if (user == entity) {
                user = null;
            } else {
                // A break from an entity that is not the current user only logs an error and
                // leaves user unchanged.
                Debug.LogError(string.Format("Attempting to break interaction between the IEO '{0}' and the Entity '{1}', but it is not the current user!", name, entity.name), this);
            }
        }

        public override void Cancel(CompoundEntity entity) {
            base.Cancel(entity);
            if (user == entity) {
                user = null;
            }
        }
    }
}
