namespace RENNOTIA.Behavior
{
	/// <summary>
	/// The relation an evaluator tests between its operands a and b.
	/// </summary>
	public enum Evaluator
	{
		EqualTo,
		NotEqualTo,
		LessThan,
		LessThanEqualTo,
		GreaterThan,
		GreaterThanEqualTo
	}
}
