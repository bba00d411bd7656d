/*
 * Counts outstanding locks per token. The first lock pushed while none is held starts the lock;
 * popping the last outstanding one releases it. Popping a token that holds no lock does nothing.
 */
using System.Collections.Generic;

namespace LanleVan.Framework.Lock
{
   public abstract class LockManager<T>
   {
      private readonly Dictionary<T, ReferenceCount> _locks = new Dictionary<T, ReferenceCount>();

      public void PushLock(T token)
      {
         bool wasLocked = _locks.Count > 0;

         ReferenceCount count;
         if (!_locks.TryGetValue(token, out count))
         {
            count = new ReferenceCount();
            _locks[token] = count;
         }
         count.Increment();

         if (!wasLocked)
         {
            OnLockStarted(new LockStartedArguments<T>(token));
         }
      }

      public void PopLock(T token)
      {
         ReferenceCount count;
         if (!_locks.TryGetValue(token, out count))
         {
            return;
         }

         if (count.Decrement())
         {
            _locks.Remove(token);
            if (_locks.Count == 0)
            {
               OnLockReleased(new LockReleasedArguments<T>(token));
            }
         }
      }

      protected virtual void OnLockStarted(LockStartedArguments<T> args)
      {
      }

      protected virtual void OnLockReleased(LockReleasedArguments<T> args)
      {
      }
   }
}
