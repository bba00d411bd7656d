// Host side of the event-system stand-in: which layers the pointer's physics ray hits.
namespace UnityEngine.Host
{
	public static class HostUI
	{
		// Layers a physics ray from the main camera can hit for pointer events (default: all but Ignore Raycast).
		public static int worldEventMask = ~(1 << 2);
	}
}
