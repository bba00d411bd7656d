/*
 * Generic randomizer base. On Awake it casts a referenced MonoBehaviour to IRandomizable<T> and
 * keeps it, together with a serialized min and max of value type T, for derived classes.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Behavior;
using System;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Core;

namespace RENNOTIA.Nullpoint.Environment.Spawning {
    /// <summary>
    /// Abstract Randomizer to abstract away IRandomizable<typeparamref name="T"/>
    /// </summary>
    public abstract class Randomizer<T> : Randomizer where T : struct {

        /// <summary>
        /// The inspector filter names the non-generic interface, so a behaviour can be assigned
        /// here and still fail the typed cast in Awake.
        /// </summary>
        [RequireInterface(typeof(IRandomizable))]
        public MonoBehaviour referencedBehavior;

        protected IRandomizable<T> randomizable;
        
        [SerializeField]
        protected T min;
        [SerializeField]
        protected T max;


        protected virtual void Awake() {
            if (referencedBehavior == null) {
                Debug.LogError("Randomizer's referenced Behaviour is null.", this);
                return;
            }

            // The as cast gives null when the behaviour is not an IRandomizable of this T; the
            // error is logged and randomizable stays null.
            randomizable = referencedBehavior as IRandomizable<T>;
            if (randomizable == null) {
                Debug.LogError(string.Format("Cannot randomize, as the referenced Behaviour is not an IRandomizable<{0}>!", typeof(T).ToString()), this);
            }
        }


    }
}
