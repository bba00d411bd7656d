/*
 * Sees a message before it is formatted; it may rewrite any part by ref, and returning true drops
 * the message.
 */
namespace LanleVan.Framework.Log
{
   public interface ILogFilter
   {
      bool FilterMessage(ref string msg, ref string className, ref MessageTypes severity, ref bool generateTrace);
   }
}
