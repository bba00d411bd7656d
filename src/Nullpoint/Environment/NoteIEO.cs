using System.Collections;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public class NoteIEO : SingleAgentIEO
    {
        public NoteGUIController GUIPrefab;
        public NoteData NoteData;
        private NoteGUIController NoteGUI;

        private IEOEffectController _effectController;

        protected override void Awake()
        {
            base.Awake();
            var guiGo = Instantiate(GUIPrefab.gameObject);
            NoteGUI = guiGo.GetComponent<NoteGUIController>();
            // Local hierarchy placement doesn't matter if the note is using a non-screen space canvas.
            if (NoteGUI != null && !NoteGUI.ScreenSpace) guiGo.transform.SetParent(this.transform, false);

            if (NoteData != null)
            {
                NoteGUI.ApplyNoteData(NoteData);
                NoteGUI.SetIEOPosition(this.transform);
            }

            _effectController = this.GetComponentInChildren<IEOEffectController>();
        }

        public override bool Interact(CompoundEntity entity)
        {
            if (!base.Interact(entity)) return false;
            user = entity;
            Claimed?.Invoke(user);
            StartCoroutine(TrackInteractionProgress());
            return true;
        }

        /// <summary>
        /// Cancelling interaction means the Entity is no longer going to follow this IEO.
        /// </summary>
        /// <param name="entity"></param>
        public override void Cancel(CompoundEntity entity)
        {
            base.Cancel(entity);
            if (user == entity) user = null;
        }

        /// <summary>
        /// Breaking interaction is due to a forcible cause from anywhere else in code. Not an explicit cancel from this component.
        /// </summary>
        /// <param name="entity"></param>
        public override void BreakInteraction(CompoundEntity entity)
        {
            base.BreakInteraction(entity);
            // Only if the entity is the interacting user.
            if (user == entity) user = null;
            else Debug.LogError($"Attempting to break interaction between the IEO '{name}' and the Entity '{entity.name}', but it is not the current user!", this);
        }

        private IEnumerator TrackInteractionProgress()
        {
            float t = 0f;
            while (t < interactionTime)
            {
                // Sanity check.
                if (user == null)
                {
                    Debug.Log("Coroutine early out!");
                    yield break;
                }

                t += Time.deltaTime;
                Progress = Mathf.Clamp01(t / interactionTime);
                Debug.Log("Reading note... " + t);
                yield return null;
            }

            NoteGUI.Show(user);
            if(_effectController) _effectController.State = IEOEffectController.States.Used;
            Complete();
        }
    }
}
