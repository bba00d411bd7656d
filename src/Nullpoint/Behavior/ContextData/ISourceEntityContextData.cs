namespace RENNOTIA.Nullpoint.Behavior.ContextData
{
    /// <summary>
    /// Context that carries the entity it came from.
    /// </summary>
    public interface ISourceEntityContextData
    {
        T GetSource<T>() where T : VisibleEntity;
    }
}
