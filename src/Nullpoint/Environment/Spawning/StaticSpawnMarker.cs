/*
 * Adds no behaviour to SpawnMarker: Awake only forwards to the base, so rolling, event hooks and
 * the inactive-parent check are inherited unchanged.
 */
using DunGen;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using System;

namespace RENNOTIA.Nullpoint.Environment.Spawning {
    /// <summary>
    /// A StaticSpawnMarker Spawns only once, and is forgotten.
    /// </summary>
    public abstract partial class StaticSpawnMarker : SpawnMarker {

        protected override void Awake() {
            base.Awake();
        }
    }
}
