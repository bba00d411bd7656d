namespace RENNOTIA.Nullpoint.Debugging
{
    /// <summary>
    /// A debug display the GameManager shows or hides when its registered key is pressed.
    /// </summary>
    public interface IDebugger
    {
        void ToggleVisibility();
    }
}
