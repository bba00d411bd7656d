// Stand-in for the line-of-sight package (LOS.LOSSource, LOS.LOSSourceCube): light sources the game only switches on and off.
using UnityEngine;

namespace LOS
{
	public class LOSSource : MonoBehaviour { }
	public class LOSSourceCube : MonoBehaviour { }
}
