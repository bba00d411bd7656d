/*
 * The reasons the game can be paused; each holds its own lock in the PauseManager.
 */
namespace RENNOTIA.Nullpoint.Utilities
{
	public enum LockToken
	{
		PauseMenu,
		NewSurvivorMenu
	}
}
