// Host side of the event-system stand-in: the start says which UI element the pointer is over (or the world).
namespace UnityEngine.Host
{
	public static class HostUI
	{
		internal static GameObject target;

		// Layers a physics ray from the main camera can hit for pointer events (default: all but Ignore Raycast).
		public static int worldEventMask = ~(1 << 2);

		// The pointer is over this UI element (while it is active and takes raycasts); the mouse moves to its position.
		public static void PointAt(GameObject uiElement)
		{
			target = uiElement;
			Input.mousePosition = uiElement.transform.position;
		}

		// The pointer is over what a ray from the main camera through the mouse position hits.
		public static void PointAtWorld() => target = null;
	}
}
