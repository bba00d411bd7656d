/*
 * Asset wrapping a prefab, plus a generation counter that is never serialized.
 */
using UnityEngine;

public class SpawnerToken : ScriptableObject {

    [SerializeField] private GameObject prefab = null;
    [System.NonSerialized] public int timesGenerated = 0;

    public GameObject Prefab { get { return prefab; } }
}
