/*
 * Message severities in ascending order; Notify compares and steps through them by value.
 */
namespace LanleVan.Framework.Log
{
   public enum MessageTypes
   {
      Debug,
      Info,
      Warning,
      Error
   }
}
