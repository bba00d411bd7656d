using UnityEngine;

namespace NullPoint.Utilities.Extensions
{
	public static class LayerMaskExtensions
	{
		/// <summary>
		/// True when the game object's layer is one of the mask's layers.
		/// </summary>
		public static bool IsInLayerMask(this LayerMask mask, GameObject go)
		{
			return (mask.value & (1 << go.layer)) != 0;
		}
	}
}
