/*
 * Marks a [Flags] enum field so the inspector offers it as a multi-choice mask.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint
{
	public class EnumFlagsAttribute : PropertyAttribute
	{
	}
}
