namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Marks the implementing action as one that may not be followed by an action of type T.
    /// Nothing checks it at run time (see CommandAction.VerifyLegalTransition).
    /// </summary>
    public interface IIllegalTransition<T>
    {
    }
}
