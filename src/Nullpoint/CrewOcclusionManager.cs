/*
 * Fades scenery that hides crew from a camera. Crew register through TrackCrew and StopTracking,
 * and every LateUpdate a ray is cast from this object toward each tracked crew member that is
 * inside the viewport and within range. Every CrewOccluder hit through the mask yields its
 * CrewOcclusionGroup, which joins activeGroups together with its dependencies and then has
 * UpdateVisuals called every frame. Groups leave the list only during the periodic cleanup, once
 * they report FlaggedForRemoval, and are then released. The occluded and onScreen flags on each
 * crew member are rewritten here every frame, and the gizmo drawing reads them back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint
{
    public class CrewOcclusionManager : MonoBehaviour
    {
        /// <summary>
        /// Set once in Awake; a second instance throws instead of replacing the first.
        /// </summary>
        public static CrewOcclusionManager Instance { get; private set; }
        public bool debug;
        private Camera cam;
        public LayerMask raycastMask;
        private float timeSinceLastCleanup = 0f;

        public float maxOcclusionTime = 1f;
        public float cleanupInterval = 1f;
        public float occluderFadeSpeed = 1f;
        public float maxOccludeeDistance = 150f;

        private List<CrewOccludeeModule> trackedCrew = new List<CrewOccludeeModule>();
        private List<CrewOcclusionGroup> activeGroups = new List<CrewOcclusionGroup>();

        void Awake()
        {
            if (CrewOcclusionManager.Instance != null) throw new Exception("Singleton Error.");
            CrewOcclusionManager.Instance = this;
            // The component must sit on a camera object, because that camera's viewport drives the
            // on-screen test and this object's position is where the rays start.
            cam = GetComponent<Camera>();
        }

        public void TrackCrew(CrewOccludeeModule crew)
        {
            // The Contains check keeps each crew member in the list only once, so registering
            // twice does not cause double raycasts.
            if (!trackedCrew.Contains(crew)) trackedCrew.Add(crew);
        }

        public void StopTracking(CrewOccludeeModule crew)
        {
            trackedCrew.Remove(crew);
        }

        void LateUpdate()
        {
            timeSinceLastCleanup += Time.deltaTime;
            // With cleanupInterval 1 at 60 frames per second, this runs about every 60 frames; the
            // timer is reset to zero, so any time past the interval is dropped.
            if (timeSinceLastCleanup >= cleanupInterval)
            {
                // Iterating a copy lets groups be removed from activeGroups inside the loop.
                CrewOcclusionGroup[] groups = activeGroups.ToArray();
                for (int i = 0; i < groups.Length; i++)
                {
                    if (groups[i].FlaggedForRemoval)
                    {
                        if (debug) Debug.Log("Occluder was flagged for removal and will be removed.", groups[i]);
                        activeGroups.Remove(groups[i]);
                        groups[i].Release();
                    }
                }
                timeSinceLastCleanup = 0f;
            }
            // Start by setting all tracked crew to unoccluded.
            for (int i = 0; i < trackedCrew.Count; i++) trackedCrew[i].occluded = false;
            for (int i = 0; i < trackedCrew.Count; i++)
            {
                Vector3 view = cam.WorldToViewportPoint(trackedCrew[i].transform.position);
                // view.z is the distance in front of the camera in world units, so crew past
                // maxOccludeeDistance are skipped: they stay unoccluded and keep their previous
                // onScreen value.
                if (view.z > maxOccludeeDistance) continue;
                if (view.x < 0f || view.x > 1f || view.y < 0f || view.y > 1f)
                {
                    trackedCrew[i].onScreen = false;
                }
                else
                {
                    trackedCrew[i].onScreen = true;
                    // The ray starts at this object's position and ends at the crew member; any
                    // hit on raycastMask counts, and the hits are not sorted by distance.
                    RaycastHit[] hits = Physics.RaycastAll(transform.position, trackedCrew[i].transform.position - transform.position, Vector3.Distance(transform.position, trackedCrew[i].transform.position), raycastMask);
                    if (hits != null && hits.Length > 0)
                    {
                        // Mark the crew as occluded.
                        trackedCrew[i].occluded = true;
                        // Mark any occluders as active.
                        for (int j = 0; j < hits.Length; j++)
                        {
                            CrewOccluder occluder = hits[j].collider.GetComponent<CrewOccluder>();
                            if (occluder == null) continue;
                            CrewOcclusionGroup group = occluder.GetOcclusionGroup();
                            if (group == null) continue;
                            // Refreshed for every hit on every frame, including for groups that
                            // are already active.
                            group.ResetOcclusionTime();
                            if (!activeGroups.Contains(group))
                            {
                                activeGroups.Add(group);
                                group.SetOccluder(true);
                                // Dependencies are activated only when their owning group first
                                // joins the list, and their own occlusion time is not reset here.
                                CrewOcclusionGroup[] dependencies = group.Dependencies;
                                for (int k = 0; k < dependencies.Length; k++)
                                {
                                    if (!activeGroups.Contains(dependencies[k]))
                                    {
                                        activeGroups.Add(dependencies[k]);
                                        dependencies[k].SetOccluder(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Runs for every group in activeGroups, hit or not, so a group that is no longer hit
            // still receives the timing and fade values each frame until cleanup removes it.
            for (int i = 0; i < activeGroups.Count; i++) activeGroups[i].UpdateVisuals(maxOcclusionTime, occluderFadeSpeed);
        }

        void OnDrawGizmos()
        {
            if (!debug) return;
            if (trackedCrew != null)
            {
                for (int i = 0; i < trackedCrew.Count; i++)
                {
                    Gizmos.color = trackedCrew[i].onScreen ? Color.white : Color.black;
                    // Red for occluded overrides white for on screen and black for off screen.
                    Gizmos.color = trackedCrew[i].occluded ? Color.red : Gizmos.color;
                    Vector3 line = Vector3.Normalize(trackedCrew[i].transform.position - transform.position) * maxOccludeeDistance;
                    Gizmos.DrawLine(transform.position, transform.position + line);
                }
            }
        }
    }
}
