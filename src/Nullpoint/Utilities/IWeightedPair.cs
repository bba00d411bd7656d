namespace RENNOTIA.Nullpoint.Utilities
{
	/// <summary>
	/// A value and how likely it is to be drawn relative to the other pairs.
	/// </summary>
	public interface IWeightedPair<T>
	{
		T Value { get; }
		float Weight { get; }
	}
}
