/*
 * Event arguments that carry a lock token of any type; the started and released variants differ
 * only by type, so handlers can tell the events apart.
 */
namespace LanleVan.Framework.Lock
{
   public abstract class LockArguments<T>
   {
      public LockArguments (T token)
      {
         Token = token;
      }

      public T Token { get; private set; }
   }

   public class LockStartedArguments<T> : LockArguments<T>
   {
      public LockStartedArguments (T token) : base(token)
      {
      }
   }

   public class LockReleasedArguments<T> : LockArguments<T>
   {
      public LockReleasedArguments (T token) : base(token)
      {
      }
   }
}
