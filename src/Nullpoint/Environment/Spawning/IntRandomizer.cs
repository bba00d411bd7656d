/*
 * Feeds randomizable a random int from min through max inclusive.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
	public class IntRandomizer : Randomizer<int> 
	{
		public override void Randomize ()
		{
			randomizable.Randomize (Random.Range (min, max + 1));
		}
	
	
	}
}
