// Stand-in for UnityEngine.UI.Graphic, Image, Text and GraphicRaycaster, and UnityEngine.Canvas and CanvasGroup: they keep what the code sets; nothing is drawn (the plain renderer lists them for `screen`); a canvas's raycaster finds the graphic under the pointer.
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

	// On a screen-space canvas: its own graphics (not those of canvases nested in it) are hit where their rects hold the pointer.
	public class GraphicRaycaster : UIBehaviour
	{
		// The topmost (last drawn, in hierarchy order) active, enabled graphic under the screen point, shown and letting raycasts through.
		internal Graphic Raycast(Vector2 point)
		{
			Canvas canvas = GetComponent<Canvas>();
			Graphic top = null;
			foreach (Graphic g in GetComponentsInChildren<Graphic>())
				if (g.enabled && g.GetComponentInParent<Canvas>() == canvas && Canvas.Enabled(g.gameObject) && CanvasGroup.Allows(g.gameObject, c => c.blocksRaycasts)
					&& g.transform is RectTransform rect && rect.rect.Contains(rect.InverseTransformPoint(point)))
					top = g;
			return top;
		}
	}
}

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		// UI is drawn and hit by the pointer only under a canvas, and not under a disabled one.
		internal static bool Enabled(GameObject go)
		{
			bool under = false;
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (Canvas c in t.GetComponents<Canvas>())
				{
					if (!c.enabled)
						return false;
					under = true;
				}
			return under;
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
