// Host side of the input stand-in: the start presses and releases keys and buttons, moves the mouse and types text.
namespace UnityEngine.Host
{
	public static class HostInput
	{
		public static void Press(KeyCode key) => Input.Press(key);
		public static void Release(KeyCode key) => Input.Release(key);
		public static void MoveMouse(Vector3 screenPosition) => Input.mousePosition = screenPosition;
		public static void Type(string text) => Input.Type(text);
	}
}
