/*
 * Plain data shapes for a logging setup: named handler, formatter and filter entries with a class
 * and parameters, processes that refer to them with a report level, and a global level, all under
 * one Notify root.
 */
using System.Collections.Generic;

namespace LanleVan.Framework.Log
{
   internal class NotifyJSONClassBuilder
   {
      public string Name;
      public string Class;
      public List<string> Parameters;
   }

   internal class NotifyJSONLogProcess
   {
      public List<string> LogHandlers;
      public string LogFormatter;
      public List<string> LogFilters;
      public string ReportLevel;
      /// <summary>
      /// Defaults to true, like the propagation default of AddLogProcess.
      /// </summary>
      public bool Propigate = true;
   }

   internal class NotifyJSONHelper
   {
      public List<NotifyJSONClassBuilder> LogHandlers;
      public List<NotifyJSONClassBuilder> LogFormatters;
      public List<NotifyJSONClassBuilder> LogFilters;
      public List<NotifyJSONLogProcess> LogProcesses;
      public string GlobalNotifyLevel;
   }

   internal class NotifyJSONSuperHelper
   {
      public NotifyJSONHelper Notify;
   }
}
