/*
 * The layers an entity can be seen on. A mask may combine several; (Visibility)(-1) is
 * VisibleEntity.Invisible.
 */
using System;

namespace RENNOTIA.Nullpoint
{
	[Flags]
	public enum Visibility
	{
		Crew = 1 << 0,
		AI = 1 << 1
	}
}
