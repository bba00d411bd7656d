/*
 * Abstract spawn marker holding a tracked GameObject and a typed MonoBehaviour component.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
	public abstract class DynamicSpawnMarker<T> : SpawnMarker where T : MonoBehaviour
	{
		protected GameObject trackedSpawn;
		protected T handleComponent;

	}

}
