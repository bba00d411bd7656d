/*
 * When a world GUI element (name, health) is shown.
 */
namespace RENNOTIA.Nullpoint.UI
{
	public enum GUIElementDisplayType
	{
		Never,
		Always,
		WhenSelected
	}
}
