/*
 * Describes one heard sound: the transform that made it, its Hearable layer, its intensity and its
 * world origin. Listeners filter it with EvaluateMask and read its location through
 * IPositionalContextData.
 */
using RENNOTIA.Nullpoint.Behavior.ContextData;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Hearing {

    public class HearableEvent : IPositionalContextData {
        public Transform trans;
        public Hearable layer;
        public float intensity;
        public Vector3 origin;

        public bool EvaluateMask(Hearable mask) {
            // True when mask and layer share at least one flag bit.
            return ((mask & layer) != 0);
        }

        public Vector3 GetPosition() {
            return origin;
        }
    }
}
