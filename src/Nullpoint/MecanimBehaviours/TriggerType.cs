namespace RENNOTIA.Nullpoint.MecanimBehaviours
{
	/// <summary>
	/// Whether a state machine behaviour acts as its state is entered or left.
	/// </summary>
	public enum TriggerType
	{
		OnEnter,
		OnExit
	}
}
