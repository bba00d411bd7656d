/*
 * Bakes the reflection probes under a generated level tile once level generation signals
 * completion. If the tile's placement bounds differ from its BoxCollider's world bounds, the tile
 * is treated as rotated. In that case the collider is resized around the static child colliders,
 * and each probe's x and z sizes are swapped before rendering.
 */
using UnityEngine;
using DunGen;
using RENNOTIA.Nullpoint.Core;

namespace RENNOTIA.Nullpoint.Environment.FX {
    public class TileReflectionProbeManager : MonoBehaviour {

        void Awake() {
            LevelGenerator.Initialized += BakeProbes;
        }

        void OnDestroy() {
            LevelGenerator.Initialized -= BakeProbes;
        }

        /// <summary>
        /// Unsubscribes only after a Tile is found. A component without one keeps retrying on every
        /// later Initialized event, while a tile that passes this point bakes once.
        /// </summary>
        void BakeProbes() {
            Tile t_tile = GetComponent<Tile>();
            if (t_tile == null) {
                Debug.Log("Tile was found to be null. Aborting.", this);
                return;
            }

            LevelGenerator.Initialized -= BakeProbes;

            ReflectionProbe[] t_probes = GetComponentsInChildren<ReflectionProbe>();

            Bounds t_originalBounds = GetComponent<Tile>().Placement.Bounds;
            BoxCollider t_collider = GetComponent<BoxCollider>();
            if (t_collider == null) {
                Debug.LogError("Could not find a BoxCollider. Aborting.");
                return;
            }

            // Any difference counts as rotation, including a changed center or size not caused by
            // turning the tile.
            bool t_rotated = t_originalBounds != t_collider.bounds;

            // if the tile room has been rotated in the Z or X axis, recalculate the BoxCollider bounds and set that to be the distance on which the probe is rendered
            // each tile is supposed to have its own box collider which would be used to evaluate which probe to render during play.
            if (t_rotated) {
                Debug.Log("Rotated!", this);
               
                t_collider.center = Vector3.zero;
                t_collider.size = Vector3.zero;

                Bounds t_max = new Bounds(transform.position, Vector3.zero);
                foreach (Collider c in GetComponentsInChildren<Collider>()) {
                    // omit the cached bounds bc it doesn't have an MF or MR
                    if (c.gameObject.isStatic) {
                        t_max.Encapsulate(c.bounds);
                    }
                }

                // The world-space box is put back into the tile's own space, where the collider lies.
                t_collider.center = transform.InverseTransformPoint(t_max.center);
                Vector3 t_size = transform.worldToLocalMatrix.MultiplyVector(t_max.size);
                t_collider.size = new Vector3(Mathf.Abs(t_size.x), Mathf.Abs(t_size.y), Mathf.Abs(t_size.z));
            }

            // set the bound generation to the size of the box collider and render the bounds
            for (int i = 0; i < t_probes.Length; i++) {
                if (t_rotated) {
                    // The swap needs the probe centered on its transform. The first off-center
                    // probe stops the loop, leaving earlier probes baked and the rest unrendered.
                    if (t_probes[i].center != Vector3.zero) {
                        Debug.LogError("Reflection Probes need a center of [0,0,0]!!!");
                        return;
                    }
                    // Takes the probe's world-space bounds size and writes it back as its size
                    // with x and z exchanged.
                    t_probes[i].size = new Vector3(t_probes[i].bounds.size.z, t_probes[i].bounds.size.y, t_probes[i].bounds.size.x);
                }
                t_probes[i].RenderProbe();
            }
        }
    }
}
