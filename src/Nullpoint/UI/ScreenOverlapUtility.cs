/*
 * Reports which corners of a UI rect lie outside the screen, as flags, by checking its world
 * corners against the screen size.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
	public static class ScreenOverlapUtility
	{
		[Flags]
		public enum Overlaps
		{
			None        = 0,
			BottomLeft  = 1 << 0,
			TopLeft     = 1 << 1,
			TopRight    = 1 << 2,
			BottomRight = 1 << 3,
		}
        
		private static readonly Vector3[] _worldCorners = new Vector3[4];
        
		public static Overlaps CheckOnScreenOverlaps(RectTransform rectTransform)
		{
			var overlaps = Overlaps.None;
			rectTransform.GetWorldCorners(_worldCorners);

			for (int i = 0; i < _worldCorners.Length; ++i)
			{
				var c = _worldCorners[i];
				if (c.x < 0 || c.x > Screen.width || c.y < 0 || c.y > Screen.height)
				{
					// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so
					// corner i maps to flag 1 << i. Only the right side off screen gives TopRight
					// | BottomRight, or 12.
					overlaps |= (Overlaps)(1 << i);
				}
			}
            
			return overlaps;
		}
	}
}
