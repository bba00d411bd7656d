/*
 * Pairs a SpawnerToken with an appearance probability, which is not clamped here; Instantiate
 * clones the token's prefab.
 */
using UnityEngine;

[System.Serializable]
public class SpawnerData
{

    public SpawnerToken token = null;
    [Tooltip("Percentage of appearance (between 0-1)")]
    public float probability = 0;

    public GameObject Instantiate() {
        return Object.Instantiate(token.Prefab);
    }
}
