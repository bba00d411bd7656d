// Stand-in for UnityEngine.UI.Graphic, Image and Text, and UnityEngine.Canvas and CanvasGroup: they keep what the code sets; nothing is drawn (the plain renderer lists them for `screen`).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Image : Graphic
	{
		Sprite _override;

		public Sprite sprite { get; set; }

		// Shown instead of sprite while set.
		public Sprite overrideSprite
		{
			get => _override != null ? _override : sprite;
			set => _override = value;
		}
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}
}

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		// Nothing under a disabled canvas is drawn or hit by the pointer.
		internal static bool Enabled(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (Canvas c in t.GetComponents<Canvas>())
					if (!c.enabled)
						return false;
			return true;
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;

		// Whether every enabled group from this object up the parents allows it.
		internal static bool Allows(GameObject go, Func<CanvasGroup, bool> rule)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
					if (g.enabled && !rule(g))
						return false;
			return true;
		}
	}
}
