/*
 * Outputs a rendered log message somewhere; source is the object the message is about.
 */
namespace LanleVan.Framework.Log
{
   public interface ILogHandler
   {
      void Log(UnityEngine.Object source, string msg);
   }
}
