// Stand-in for UnityEngine.LayerMask: a bit per layer, and the project's layer names (set by the host, over the engine's built-in ones).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		// Index = layer; the engine's built-ins unless the host renames them.
		internal static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		[SerializeField] int m_Mask;

		public int value { get => m_Mask; set => m_Mask = value; }

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Names, layerName);
	}
}
