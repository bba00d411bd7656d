/*
 * Pauses the game through a lock manager keyed by tokens. Time.timeScale goes to 0 when the
 * manager reports a lock started and back to 1 on release. RequestUnpause pops the token that
 * RequestPause pushed.
 */
using LanleVan.Framework.Lock;

using RENNOTIA.Nullpoint.Utilities;

using UnityEngine;

namespace RENNOTIA.Nullpoint.Core
{
	public class PauseManager : MonoBehaviour
	{
		private class PauseLock : LockManager<LockToken>
		{
			protected override void OnLockStarted(LockStartedArguments<LockToken> args)
			{
				Time.timeScale = 0.0f;
			}

			protected override void OnLockReleased(LockReleasedArguments<LockToken> args)
			{
				Time.timeScale = 1.0f;
			}
		}

		private readonly PauseLock _lock = new PauseLock();

		public void RequestPause(LockToken token)
		{
			_lock.PushLock(token);
		}

		public void RequestUnpause(LockToken token)
		{
			_lock.PopLock(token);
		}
	}
}
