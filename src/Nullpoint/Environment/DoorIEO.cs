/*
 * Toggles a door through its DoorIEOController once a single entity has held the interaction for
 * interactionTime. State reports INTERACT while someone is using the door, and otherwise OPEN or
 * CLOSED from the controller.
 */
using System.Collections;
using RENNOTIA.Nullpoint.Environment;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {
    public class DoorIEO : SingleAgentIEO {
        public enum DoorState {
            OPEN,
            CLOSED,
            INTERACT
        }

        public Transform idealInteractionPoint;
        [SerializeField]
        private DoorIEOController doorController;

        public override Vector3 InteractPosition {
            get { return idealInteractionPoint != null ? idealInteractionPoint.position : base.InteractPosition; }
        }

        public DoorState State {
            // INTERACT takes priority over the controller's open or closed flag whenever a user is
            // set.
            get { return user != null ? DoorState.INTERACT : doorController.GetDoorState() ? DoorState.OPEN : DoorState.CLOSED; }
        }

        /// <summary>
        /// Seconds elapsed in the current interaction; it is reset to 0 each time an interaction
        /// starts.
        /// </summary>
        public float timer { get; private set; }

        public override bool Interact(CompoundEntity entity) {
            if (!base.Interact(entity)) return false;

            user = entity;

            if (Claimed != null) {
                Claimed(user);	// Send out a callback to anybody that has subscribed.
            }
            StartCoroutine(TrackInteractionProgress());
            return true;
        }

        public override void BreakInteraction(CompoundEntity entity) {
            base.BreakInteraction(entity);
            // Unlike Cancel, this clears user whichever entity breaks the interaction.
            user = null;
        }

        public override void Cancel(CompoundEntity entity) {
            base.Cancel(entity);
            if (user == entity) {
                user = null;
            }
        }

        private IEnumerator TrackInteractionProgress() {
            timer = 0;
            while (timer < interactionTime) {
                // If we've lost our user...
                if (user == null) {
                    yield break;
                }
                timer += Time.deltaTime;
                Progress = Mathf.Clamp01(timer / interactionTime);
                yield return null;
            }
            // The door toggles only when the full time has elapsed; an interrupted interaction
            // leaves it unchanged.
            doorController.SetState(!doorController.GetDoorState());
            Complete();
        }
    }
}
