namespace RENNOTIA.Behavior.Nodes
{
    /// <summary>
    /// How an exit condition is checked: when its event fires, or every frame by the action.
    /// </summary>
    public enum EvaluationType
    {
        Event,
        Update
    }
}
