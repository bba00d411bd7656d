/*
 * Holds the inspector settings that steer selection: the marker prefab and its offset,
 * multi-select and clearing behaviour, the drag rectangle colour and the raycast options. On Awake
 * it hands itself to the Selections singleton, which reads these fields on later clicks and drags,
 * and keeps its object alive across scene loads. On each new level it resets the singleton's
 * registry and selection.
 */
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;

namespace RENNOTIA.Nullpoint.SimpleSelect
{
    /* 
* Place this script on a game object to start working with the selection script
* for your scene.
*/
    public class SelectionStarter : MonoBehaviour {
        #region properties
        //toggles selection prefab to be shown  
        public GameObject selectionPrefab;

        /// <summary>
        /// Added in world space after the marker is placed at the selected unit and parented to it.
        /// </summary>
        public Vector3 prefabOffset = Vector3.zero;

        //sets auto to multi select - so selection doesnt continue after releasing the key

        public bool autoMulti;

        //should it clear the current selections, if an empty spot is clicked?
        public bool emptyClickClears;

        //should it select on start of click oder after release?
        public bool immediateSelect = false;

        //for visual dragging
        public bool useDragColor = true;
        /// <summary>
        /// Replaced at Awake by a 1x1 texture of dragColor when useDragColor is set.
        /// </summary>
        public Texture2D dragTexture;
        public Color dragColor = new Color(0.25f, 1, 0.25f, 0.3f);

        //update current raycast settings?
        public bool use2DRaycasts = false;
        public bool ownRaySettings = false;
        /// <summary>
        /// Used only when ownRaySettings is true, together with layerMask.
        /// </summary>
        public float rayDistance = 100;
        public LayerMask layerMask;

        //check if already started  
        private bool started = false;

        //for drag selecting
        Vector3 clickStart = Vector3.zero;
        bool dragging = false;

        #endregion

        #region Initialization

        void Awake()
        {
            // set the options
            Selections.Instance().SetOptions(this);
            DontDestroyOnLoad(transform);
        }

        void OnLevelWasLoaded()
        {
            // clear the scene selectables
            Selections.Clear();
        }

        #endregion
    }
}
