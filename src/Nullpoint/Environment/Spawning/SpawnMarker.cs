/*
 * Base for all spawn markers. When LevelGenerator.Initialized fires, Spawn() rolls once against
 * each SpawnerData probability and hands one winning entry to the subclass's Spawn(SpawnerData),
 * which instantiates and places it. Spawning is skipped for a parented marker that is inactive in
 * the hierarchy. The handler stays subscribed until OnDestroy, so each later Initialized event
 * rolls again.
 */
using System.Collections.Generic;
using DunGen;
using RENNOTIA.Nullpoint.Core;
using UnityEngine;
using System;

namespace RENNOTIA.Nullpoint.Environment.Spawning {
    public abstract class SpawnMarker : VisibleEntity {

        /// <summary>
        /// Counts successful spawns; it rises only when an entry was chosen.
        /// </summary>
        private int spawnCount = 0;

        protected abstract void Spawn(SpawnerData selectedData);

        /// <summary>
        /// With this false the marker never spawns by itself and depends on a subclass or caller
        /// invoking Spawn().
        /// </summary>
        [Tooltip("If True, this Component will hook into the LevelGenerator's Initialize event to call Spawn."), SerializeField]
        private bool spawnOnLevelGenerate = true;

        public List<SpawnerData> data;

        private Tile tile;

        protected override void Awake() {
            base.Awake();
            tile = GetComponentInParent<Tile>();
            if (spawnOnLevelGenerate && spawnCount == 0) {
                LevelGenerator.Initialized += Spawn;

            }
        }

        protected virtual void OnDestroy() {
            LevelGenerator.Initialized -= Spawn;
        }

        protected virtual void Spawn() {
            if (transform.parent == null || transform.gameObject.activeInHierarchy) {                
                // Random.value lies in [0, 1] inclusive, so probability 1 always qualifies and
                // probability 0 only on an exact zero roll.
                float t_roll = UnityEngine.Random.value;

                List<SpawnerData> t_selection = new List<SpawnerData>();

                for (int i = 0; i < data.Count; i++) {
                    if(t_roll <= data[i].probability) {
                        t_selection.Add(data[i]);
                    }
                }

                // With probabilities 0.2, 0.6 and 0.9 and a roll of 0.5, the selection is 0.6 and
                // 0.9, and 0.6 spawns; a roll of 0.95 selects nothing. The least probable entry
                // that the roll reaches spawns, the first of equal ones.
                if(t_selection.Count > 0) {
                    if(t_selection.Count == 1) {
                        Spawn(t_selection[0]);
                    } else {
                        SpawnerData t_bestCandidate = t_selection[0];
                        for (int i = 1; i < t_selection.Count; i++) {
                            // Strict less-than keeps the earlier entry on ties.
                            t_bestCandidate = t_selection[i].probability < t_bestCandidate.probability ? t_selection[i] : t_bestCandidate;
                        }
                        Spawn(t_bestCandidate);
                    }

                    

                    spawnCount++;
                }
            }
        }

        private void OnDrawGizmos() {
            // Zero height keeps the gizmo flat: a half-meter square with lines from its center
            // toward the corners.
            Vector3 t_markerSize = new Vector3(.5f, 0f, .5f);
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(transform.position, t_markerSize);
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, transform.position + t_markerSize * .5f);
            Gizmos.DrawLine(transform.position, transform.position - t_markerSize * .5f);
            Gizmos.DrawLine(transform.position, transform.position + Vector3.Scale(t_markerSize, new Vector3(-.5f, 0f, .5f)));
            Gizmos.DrawLine(transform.position, transform.position + Vector3.Scale(t_markerSize, new Vector3(.5f, 0f, -.5f)));
        }

    }
}
