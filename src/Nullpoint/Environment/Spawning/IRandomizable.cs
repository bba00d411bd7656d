namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    /// <summary>
    /// Something a Randomizer can set up; the non-generic form lets the inspector filter on it.
    /// </summary>
    public interface IRandomizable
    {
    }

    /// <summary>
    /// Takes the random value a Randomizer of T picked.
    /// </summary>
    public interface IRandomizable<T> : IRandomizable
    {
        void Randomize(T value);
    }
}
