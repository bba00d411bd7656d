/*
 * Spawns a pickup at the marker and randomizes it with a Randomizer found on it or its children.
 * It then places the pickup and logs the token with LevelDirector.
 */
using DunGen;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using System;

namespace RENNOTIA.Nullpoint.Environment.Spawning {
    public class PickupSpawnMarker : StaticSpawnMarker {

        protected override void Awake() {
            base.Awake();
        }

        protected override void Spawn(SpawnerData selectedData) {

            if (transform.parent == null || transform.parent.gameObject.activeSelf) {
                GameObject t_spawn = selectedData.Instantiate();
                // Only the first Randomizer found is applied; a pickup with none keeps its prefab
                // values.
                Randomizer t_randomizer = t_spawn.GetComponentInChildren<Randomizer>();
                if (t_randomizer != null) {
                    t_randomizer.Randomize();
                }
                t_spawn.transform.position = transform.position;
                t_spawn.transform.forward = transform.forward;
                LevelDirector.Instance.LogSpawn(selectedData.token);
            }
        }
    }
}
