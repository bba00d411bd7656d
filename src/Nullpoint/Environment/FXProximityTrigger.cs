/*
 * Spawns fxPrefab when a crew entity enters the trigger; it replaces the base ProximityTrigger
 * enter handling without calling it.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public class FXProximityTrigger : ProximityTrigger
    {
        public GameObject fxPrefab;
        public Transform instantiationPoint;
        [Tooltip("Copies the rotation of instantiationPoint on instantiation of the Prefab.")]
        public bool copyRotation;
        [SerializeField]
        private bool oneShot = false;

        protected override void OnTriggerEnter(Collider col)
        {
            CompoundEntity crew = col.GetComponent<CompoundEntity>();
            // The layer must equal Visibility.Crew exactly, so an entity whose layer combines Crew
            // with other flags does not match.
            if (crew != null && crew.VisibilityLayer == Visibility.Crew)
            {
                GameObject genGO = Instantiate(fxPrefab);
                if (instantiationPoint != null)
                {
                    genGO.transform.position = instantiationPoint.position;
                    // Without copyRotation, or without instantiationPoint, the instance keeps the
                    // prefab's own rotation.
                    if(copyRotation) genGO.transform.rotation = instantiationPoint.rotation;
                }
                else
                {
                    genGO.transform.position = transform.position;
                }
                // A one-shot trigger turns off once a crew member has set it off.
                if (oneShot) gameObject.SetActive(false);
            }
        }
    }
}
