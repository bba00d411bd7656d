/*
 * Abstract MonoBehaviour base declaring a parameterless Randomize for subclasses to implement.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
	public abstract class Randomizer : MonoBehaviour 
	{
	
		public abstract void Randomize (); 
	
	}


}
