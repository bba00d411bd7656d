/*
 * Feeds randomizable a uniformly random float in [min, max] by lerping with Random.value.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
	public class FloatRandomizer : Randomizer<float>
	{
		public override void Randomize ()
		{

			randomizable.Randomize (Mathf.Lerp (min, max, Random.value));

		}


	}
}
