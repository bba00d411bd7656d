/*
 * Groups the wall colliders under one object so they fade out together while occluding and fade
 * back in afterwards. Awake attaches a CrewOccluder to each child collider on the WallRendered
 * layer and registers this group with each linked group. A caller turns the group on with
 * SetOccluder(true), keeps calling ResetOcclusionTime while it still occludes, and calls
 * UpdateVisuals every frame. Once the timeout passes and the fade back reaches full opacity, the
 * group flags itself for removal until Release.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint{
    public class CrewOcclusionGroup : MonoBehaviour {

        [Tooltip("Whenever any group in this collection is activated, this group will be activated as well. Good for corner pieces.")]
        [SerializeField]
        CrewOcclusionGroup[] linkedGroups = null;
        /// <summary>
        /// Holds the groups that listed this one in their linkedGroups; ResetOcclusionTime keeps
        /// their timers at zero too.
        /// </summary>
        List<CrewOcclusionGroup> addWhenActivated = new List<CrewOcclusionGroup>();

        public CrewOcclusionGroup[] Dependencies { get { return addWhenActivated.ToArray(); } }

        CrewOccluder[] _occluders;

        bool active = false;
        bool canRemove = false;

        [System.NonSerialized] public float timeSinceLastOccluded = 0;

        public bool FlaggedForRemoval { get { return canRemove; } }

        float targetAlpha = 1;
        float alpha = 1;

        void Awake()
        {
            var all = new List<CrewOccluder>();
            var colls = GetComponentsInChildren<Collider> ();
            for (int c = 0; c < colls.Length; c++) {
                if (colls [c].gameObject.layer == Layer.WallRendered) {
                    var occ = colls [c].gameObject.AddComponent<CrewOccluder> ();
                    occ.AddToGroup (this);
                    all.Add (occ);
                }
            }

            _occluders = all.ToArray ();

            for (int l = 0; l < linkedGroups.Length; l++) {
                if (linkedGroups [l] != null) {
                    // Registration runs in reverse: the linked group records this one, so
                    // resetting the linked group's timer also resets this group's timer.
                    linkedGroups [l].NotifyWhenActivated (this);
                } else {
                    Debug.LogWarning ("Occlusion group:" + gameObject.name + " has a null reference.", gameObject);
                }
            }
        }

        public void NotifyWhenActivated(CrewOcclusionGroup group){
            if (!addWhenActivated.Contains (group)) {
                addWhenActivated.Add (group);
            }
        }

        public void Release()
        {
            canRemove = false;
        }

        public void SetOccluder(bool on)
        {
            active = on;

            targetAlpha = on ? 0 : 1;

            for(int o = 0; o < _occluders.Length; o++)
            {
                if (_occluders[o] != null)
                {
                    _occluders[o].SetOccluder(on);
                }
            }
        }

        public void ResetOcclusionTime()
        {
            timeSinceLastOccluded = 0;


            for(int d = 0; d < addWhenActivated.Count; d++)
            {
                if (addWhenActivated[d] != null)
                {
                    addWhenActivated[d].timeSinceLastOccluded = 0;
                }
            }
        }

        public void UpdateVisuals(float maxTime, float fadeSpeed)
        {
            float deltaTime = Time.deltaTime * fadeSpeed;

            // Mathf.Lerp clamps t, so with fadeSpeed 5 at 60 fps alpha closes about 8% of the
            // remaining gap per frame, e.g. 0 to about 0.08 toward 1. It approaches the target
            // without reaching it while t stays below 1, hence the 0.999 test below, which sees
            // this frame's updated alpha.
            alpha = Mathf.Lerp (alpha, targetAlpha, deltaTime);

            if (timeSinceLastOccluded >= maxTime) {
                targetAlpha = 1;
            }

            // This flag is sticky: it stays true until Release, even after SetOccluder(false)
            // below clears active.
            canRemove |= active && alpha >= 0.999f;

            if (canRemove) {
                SetOccluder (false);
            } else {
                for(int o = 0; o < _occluders.Length; o++)
                {
                    if (_occluders[o] != null){
                        _occluders[o].UpdateVisuals (alpha);
                    }
                }
            }

            timeSinceLastOccluded += Time.deltaTime;
        }
    }

}
