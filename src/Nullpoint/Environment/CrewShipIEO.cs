/*
 * Ends the level at the crew's escape ship. Awake spawns a note GUI from GUIPrefab and fills it
 * with Data. Interacting claims the ship for one entity, shows the GUI and fills Progress over
 * interactionTime. When the time is up, active crew members that detectionVolume cannot see are
 * recorded as casualties, the rest are reported as survivors, and the level is completed. Losing
 * the user through Cancel or BreakInteraction hides the GUI and stops the coroutine without
 * completing.
 */
using System.Collections;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RENNOTIA.Nullpoint.Environment {
    public class CrewShipIEO : SingleAgentIEO {
        public NoteGUIController GUIPrefab;
        public NoteData Data;

        private NoteGUIController NoteGUI;

        public DetectionVolume detectionVolume;

        public Transform interactPoint;

        private LoSManager los;

     
        public override Vector3 InteractPosition {
            // Falls back to the base interaction position when no interactPoint is assigned.
            get { return interactPoint == null ? base.InteractPosition : interactPoint.position; }
        }

        protected override void Awake() {
            base.Awake();
            los = GetComponentInChildren<LoSManager>();
            if (GUIPrefab != null) {
                GameObject go = Object.Instantiate(GUIPrefab.gameObject);
                NoteGUI = go.GetComponent<NoteGUIController>();
                if (Data != null && NoteGUI != null) {
                    // The GUI is created even without Data; it is just left unfilled in that case.
                    NoteGUI.ApplyNoteData(Data);
                    NoteGUI.SetIEOPosition(transform);
                }
            }
        }

        public override bool Interact(CompoundEntity entity) {
            if (!base.Interact(entity)) return false;

            user = entity;

            if (Claimed != null) {
                Claimed(user);	// Send out a callback to anybody that has subscribed.
            }
            StartCoroutine(TrackInteractionProgress());
            return true;
        }

        public override void Cancel(CompoundEntity entity) {
            base.Cancel(entity);
            if (user == entity) {
                user = null;
            }
        }

        public override void BreakInteraction(CompoundEntity entity) {
            base.BreakInteraction(entity);
            if (user == entity) {
                user = null;
            } else {
                Debug.LogError(string.Format("Attempting to break interaction between the IEO '{0}' and the Entity '{1}', but it is not the current user!", name, entity.name), this);
            }
        }


        private IEnumerator TrackInteractionProgress() {

            if (NoteGUI != null)
            {
                NoteGUI.Show(user);
            }

            float t = 0;
            while (t < interactionTime) {
                // If we've lost our user...
                if (user == null) {
                    Debug.Log("Coroutine early out!");
                    if (NoteGUI != null) NoteGUI.Hide();
                    yield break;
                }
                t += Time.deltaTime;
                Progress = Mathf.Clamp01(t / interactionTime);
                yield return null;
            }

            if(NoteGUI != null)
            {
                NoteGUI.Hide();
            }

            // Determine crewmembers we will take with us
            List<CompoundEntity> aliveAndSafe = new List<CompoundEntity>(CrewManager.current.ActiveCrew);
            CompoundEntity[] crew = aliveAndSafe.ToArray();
            List<VisibleEntity> visible = new List<VisibleEntity>(detectionVolume.VisibleEntities);
            for(int i = 0; i < crew.Length; i++)
            {
                if(visible.Contains(crew[i]) == false)
                {
                    aliveAndSafe.Remove(crew[i]);
                    
                    // A null crew entry is still removed from the survivors but is neither logged
                    // nor counted as a casualty.
                    if(crew[i] != null)
                    {
                        Debug.Log(crew[i].name + " is not contained within the safe zone and will be left behind.");
                        LevelDirector.Instance.UpdateCasualties(crew[i].stats.Name);
                    }
                }
            }

            // Survivors are reported before Complete and CompleteLevel run, so the level director
            // has the final crew when the level ends.
            LevelDirector.Instance.UpdateSurvivingCrew(aliveAndSafe);
            Complete();
            LevelDirector.Instance.CompleteLevel();
        }
    }
}
