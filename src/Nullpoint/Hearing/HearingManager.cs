/*
 * Relays hearable events to every registered callback through one static instance, which Awake
 * sets; the last instance to wake replaces any earlier one. Sound sources call OnHearableEvent,
 * and listeners add and remove their handlers with the register methods.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Hearing {

    public class HearingManager : MonoBehaviour {

        public static HearingManager instance { get; private set; }

        private Action<HearableEvent> onHearableSoundEvent;

        private void Awake() {
            instance = this;
        }

        public void RegisterForHearableEvents(Action<HearableEvent> callback) {
            onHearableSoundEvent += callback;
        }

        public void UnregisterForHearableEvents(Action<HearableEvent> callback) {
            onHearableSoundEvent -= callback;
        }

        public void OnHearableEvent(HearableEvent hEvent) {
            // An event raised while nothing is registered is simply dropped.
            if (onHearableSoundEvent != null) {
                onHearableSoundEvent(hEvent);
            }
        }
    }
}
