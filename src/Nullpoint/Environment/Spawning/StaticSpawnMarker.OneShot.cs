/*
 * Gives static spawn markers a one-shot option: once the base spawn has run, the marker's
 * GameObject is destroyed if oneShot is set.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
	public abstract partial class StaticSpawnMarker : SpawnMarker 
	{
		[SerializeField]
		[Tooltip("If True, this Component's GameObject will be deactivated immediately following the call to Spawn.")]
		protected bool oneShot = true;


		protected override void Spawn ()
		{
			base.Spawn ();

			if (oneShot)
				Destroy (gameObject);
		}




	}

}
