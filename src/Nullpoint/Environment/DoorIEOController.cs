/*
 * Holds a door's open flag and applies it to the Animator's "Open" bool and, when
 * updateGraphsWithGUO is set, to pathfinding walkability inside the door collider's bounds.
 * Initialize runs when LevelGenerator.Initialized fires, which is subscribed only while the
 * component is enabled. It caches the bounds and then applies the current state, so graph updates
 * use the bounds captured at that moment.
 */
using RENNOTIA.Nullpoint.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {
    public class DoorIEOController : MonoBehaviour {

        public int opentag = 1;
        public int closedtag = 1;
        public bool updateGraphsWithGUO = true;
        private bool open;
        
        public float yOffset = 5.0f;
        [SerializeField]
        private Animator doorAnimator;
        private Bounds bounds;

        private Transform[] children;

        private void Awake() {
            children = doorAnimator.GetComponentsInChildren<Transform>();
        }

        private void OnEnable() {
            LevelGenerator.Initialized += Initialize;
        }

        private void OnDisable() {
            LevelGenerator.Initialized -= Initialize;
        }

        public bool GetDoorState() {
            return open;
        }

        /// <summary>
        /// The bounds must be cached here before SetState is called, because the graph update reads
        /// them.
        /// </summary>
        public void Initialize() {
            bounds = GetComponent<Collider>().bounds;
            SetState(open);
        }

        public void SetState(bool open) {
            this.open = open;
            Debug.Log(string.Format("'{0}' setting door state to {1}", name, open ? "open" : "closed"));
            if (updateGraphsWithGUO) {
                // Update pathfinding graphs
                var guo = new Pathfinding.GraphUpdateObject(bounds);
                guo.modifyWalkability = true;
                guo.setWalkability = open;
                guo.updatePhysics = false;
                AstarPath.active.UpdateGraphs(guo);
            }
            // Update animations
            doorAnimator.SetBool("Open", open);
        }
    }
}
