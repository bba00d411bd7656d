/*
 * Base for trigger volumes: Awake requires a Collider and forces it into trigger mode, and
 * subclasses override OnTriggerEnter, which does nothing here.
 */
using UnityEngine;
 
namespace RENNOTIA.Nullpoint.Environment {
    public class ProximityTrigger : MonoBehaviour {

        protected Collider Collider;

        protected virtual void Awake() {
            Collider = GetComponent<Collider>();
            if (Collider == null) {
                Debug.LogError("A ProximityTrigger must have a Collider!");
                // Without a collider the object is deactivated, so no trigger logic runs.
                gameObject.SetActive(false);
                return;
            }
            Collider.isTrigger = true;
        }

        protected virtual void OnTriggerEnter(Collider col) {

        }

    }
}
