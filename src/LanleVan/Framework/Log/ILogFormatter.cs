/*
 * Renders a message, its class name, severity and optional stack trace (null when none) as text.
 */
namespace LanleVan.Framework.Log
{
   public interface ILogFormatter
   {
      string Parse(string msg, string className, MessageTypes severity, string trace);
   }
}
