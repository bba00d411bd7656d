/*
 * The layers a focus menu can block clicks on; each has its own blocker in the MenuGUIManager.
 */
namespace RENNOTIA.Nullpoint.UI
{
    public enum ClickBlockerLayer
    {
        Pause,
        Portrait
    }
}
