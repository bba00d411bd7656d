// Stand-in for UnityEngine.AnimationCurve (engine maths): the game only declares a field of it.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
	}
}
