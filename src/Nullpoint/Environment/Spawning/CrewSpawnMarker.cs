/*
 * Spawns and tracks at most one crew member per marker and reacts to crew-size changes from
 * CrewManager. When the crew reaches five, an unacquired tracked member is set idle, its IEO and
 * body are destroyed, and it is removed from LevelDirector. Below five, a marker with no live
 * spawn that nothing currently sees rolls a new spawn through the base class.
 */
using DunGen;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using System;
using RENNOTIA.Nullpoint.Actions;

namespace RENNOTIA.Nullpoint.Environment.Spawning {
    public class CrewSpawnMarker : DynamicSpawnMarker<CrewAgentBehaviors> {
        protected override void Awake() {
            base.Awake();
        }
        /// <summary>
        /// Subscribes in Start and unsubscribes in OnDestroy, so CrewManager.current must be set at
        /// both points.
        /// </summary>
        protected virtual void Start() {
            CrewManager.current.CrewSizeChanged += EvaluateCrew;
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            CrewManager.current.CrewSizeChanged -= EvaluateCrew;
        }

        /// <summary>
        /// At size five only a member that has not been acquired is dismissed. At any other size a
        /// new spawn happens only when this marker has no live spawn and VisibilityCount is zero,
        /// so a crew member never appears while the marker is seen.
        /// </summary>
        private void EvaluateCrew() {
            if (CrewManager.current.CrewSize == CrewManager.MAX_SIZE) {
                Debug.Log("Crew at max size.", this);
                // find crew NOT holding info in memory.
                if (handleComponent != null && handleComponent.Entity.crewAcquisition != null && handleComponent.Entity.crewAcquisition.acquired == false) {
                    // change entity animations
                    handleComponent.CurrentCommandAction.Override(new CrewIdleAction(handleComponent));
                    // destroy IEO
                    Destroy(handleComponent.Entity.crewAcquisition.IEO.gameObject);
                    // destroy tracked spawn
                    Destroy(trackedSpawn);
                    // remove from director
                    LevelDirector.Instance.RemoveLostCrew(handleComponent.Entity); 
                }
            }
            else if (trackedSpawn == null && VisibilityCount == 0) {
                // spawn another crew mate
                Spawn();
            }
        }

        protected override void Spawn(SpawnerData selectedData) {
            // Unity reports a destroyed component as equal to null, so a call arriving after
            // destruction exits here.
            if (this == null) {
                return;
            }

            if (transform.parent == null || gameObject.activeInHierarchy) {

                // Keeps one live crew member per marker.
                if (trackedSpawn != null) {
                    return;
                }
                trackedSpawn = selectedData.Instantiate();
                handleComponent = trackedSpawn.GetComponent<CrewAgentBehaviors>();
                // A spawn lacking CrewAgentBehaviors is destroyed and never logged with
                // LevelDirector.
                if (handleComponent == null) {
                    Debug.LogError("Spawned object requires a component of type CrewAgentBehaviors.");
                    Destroy(trackedSpawn);
                    return;
                }

                trackedSpawn.transform.position = transform.position;
                trackedSpawn.transform.forward = transform.forward;

                LevelDirector.Instance.LogSpawn(selectedData.token);
            }
        }
    }
}
