/*
 * Spawns an enemy at the marker's position and facing and gives it a numbered name. It points the
 * enemy's agent back to this marker as its spawn location, then reports both the new active enemy
 * and the spawn token to LevelDirector.
 */
using DunGen;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using System;

namespace RENNOTIA.Nullpoint.Environment.Spawning {
    public class EnemySpawnMarker : SpawnMarker {

        /// <summary>
        /// Static, so all enemy markers share one counter. Names follow global spawn order, such as
        /// "Prefab (0)" then "Prefab (3)" for the same prefab.
        /// </summary>
        private static int numSpawns = 0;

        protected override void Awake() {
            base.Awake();
        }

        protected override void Spawn(SpawnerData selectedData) {
            // Checks the parent's own active flag, not its active state in the hierarchy.
            if (transform.parent == null || transform.parent.gameObject.activeSelf) {
                GameObject t_spawn = selectedData.Instantiate();
                t_spawn.name = selectedData.token.Prefab.name + " (" + numSpawns + ")";
                numSpawns++;
                t_spawn.transform.position = transform.position;
                t_spawn.transform.forward = transform.forward;
                CompoundEntity t_entity = t_spawn.GetComponent<CompoundEntity>();
                if (t_entity != null) {
                    t_entity.agent.spawnLocation = transform;
                }

                // Counts one more active enemy even when the spawn has no CompoundEntity.
                LevelDirector.Instance.UpdateCurrentActiveEnemies(1);
                LevelDirector.Instance.LogSpawn(selectedData.token);
            }
        }
    }
}
