/*
 * Installs a default setup that sends each severity to the matching Unity console call as raw
 * text.
 */
using UnityEngine;
using LanleVan.Framework.Log;

namespace LanleVan.Framework.Log
{
   public class NotifyDefaultLogHelpers
   {
      public NotifyDefaultLogHelpers()
      {
      }

      public static void DefaultUnitySetup()
      {
         // Clearing first means a second call replaces the earlier setup instead of doubling
         // output.
         Notify.ClearLogProcesses();

         // add Formatter
         Notify.AddLogFormatter("Standard", new RawFormat());

         // add the output handlers
         Notify.AddLogHandler("Debug", new UnityLogOutput());
         Notify.AddLogHandler("Info", new UnityLogOutput());
         Notify.AddLogHandler("Warning", new UnityWarningOutput());
         Notify.AddLogHandler("Error", new UnityErrorOutput());

         // bind it to the levels we want
         Notify.AddLogProcess(new string[]{"Debug"}, "Standard", new string[] {}, MessageTypes.Debug, false);
         // Each level gets its own process without propagation, so a message reaches exactly one
         // output; Debug still has a process, but the Info global level set below blocks it unless
         // a class override allows Debug.
         Notify.AddLogProcess(new string[]{"Info"}, "Standard", new string[] {}, MessageTypes.Info, false);
         Notify.AddLogProcess(new string[]{"Warning"}, "Standard", new string[] {}, MessageTypes.Warning, false);
         Notify.AddLogProcess(new string[]{"Error"}, "Standard", new string[] {}, MessageTypes.Error, false);

         // set the level down to the minimal level we want to output with this configuration
         Notify.GlobalSeverity = MessageTypes.Info;
      }
   }
}
