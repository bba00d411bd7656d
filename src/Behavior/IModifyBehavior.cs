namespace RENNOTIA.Behavior
{
	/// <summary>
	/// Owns active BehaviorModifiers; a modifier that completes asks its owner to remove it.
	/// </summary>
	public interface IModifyBehavior
	{
		void RemoveModifier(BehaviorModifier modifier);
	}
}
