// Host side of the IMGUI stand-in: the start presses a button or toggle by its label.
namespace UnityEngine.Host
{
	public static class HostGUI
	{
		// The IMGUI button or toggle labelled so is pressed in the next OnGUI pass (its Button call returns true, its Toggle the flipped value, once).
		public static void Press(string label) => GUI.pressedLabel = label;
	}
}
