/*
 * Gives each class a logger whose messages first pass a severity gate and then go through the
 * processing chains registered for that severity. Handlers, formatters and filters are registered
 * by name first. AddLogProcess then resolves those names into a NotifyProcess, so registration
 * must come before it. All configuration is static and shared by every instance. For each allowed
 * message, every process for that severity runs its filters, formats the text, and sends the
 * result to each of its handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanleVan.Framework.Log;

namespace LanleVan.Framework.Log
{
   /// <summary>
   /// One chain: filters that may drop a message, a formatter that renders it, and handlers that
   /// output the text; copies of this struct share the same arrays.
   /// </summary>
   public struct NotifyProcess
   {
      public ILogHandler[] _logHandlers;
      public ILogFormatter _logFormatter;
      public ILogFilter[] _logFilters;

      public NotifyProcess(ILogHandler[] logHandlers, ILogFormatter logFormatter, ILogFilter[] logFilters)
      {
         this._logHandlers = logHandlers;
         this._logFormatter = logFormatter;
         this._logFilters = logFilters;
      }
   }

   public class Notify
   {
      /// <summary>
      /// Keys that LoadFromPrefs checks for and ClearFromPrefs deletes in PlayerPrefs.
      /// </summary>
      const string GLOBAL_SEVERITY_PREFS = "Notify_GlobalSeverity";
      const string SEVERITY_OVERRIDES_PREFS = "Notify_SeverityOverrides";

      private Notify( string className)
      {
         this._className = className;
      }
      /// <summary>
      /// Messages pass when their severity is at or above this value in enum order, unless the
      /// class has an override.
      /// </summary>
      private static MessageTypes _globalSeverity = MessageTypes.Debug;
      /// <summary>
      /// An entry here replaces the global severity completely for that class name, even when it is
      /// less strict than the global one.
      /// </summary>
      private static Dictionary<string, MessageTypes> _severityOverrides = new Dictionary<string, MessageTypes>();

      /// <summary>
      /// Keyed by Type.Name without namespace, so two types with the same short name share one
      /// instance and its class name.
      /// </summary>
      private static Dictionary<string, Notify> _notifyInstances = new Dictionary<string, Notify>();
      private static Dictionary<string, ILogHandler> _nameToLogHandler = new Dictionary<string, ILogHandler>();
      private static Dictionary<string, ILogFormatter> _nameToLogFormatter = new Dictionary<string, ILogFormatter>();
      private static Dictionary<string, ILogFilter> _nameToLogFilter = new Dictionary<string,ILogFilter>();
      /// <summary>
      /// One process can sit under several severities when it was added with propagation.
      /// </summary>
      private static Dictionary<MessageTypes, List<NotifyProcess>> messageTypeToNotifyProcesses =
         new Dictionary<MessageTypes, List<NotifyProcess>>();

      public static MessageTypes GlobalSeverity 
      { 
         get { return _globalSeverity; } 
         set { _globalSeverity = value; }
      }
      public static Dictionary<string, MessageTypes> SeverityOverrides 
      { 
         get { return _severityOverrides; } 
         set {_severityOverrides = value; }
      }

      private string _className;

      // Generic Methods
      public static Notify GetInstance<T>()
      {
         Type classType = typeof(T);
         return GetInstance(classType);
      }

      // Create or Retrieve a Notify instance
      public static Notify GetInstance(Type classType)
      {

         // Creates the instance on first request and returns the cached one afterwards.
         if( !_notifyInstances.ContainsKey(classType.Name))
         {
            _notifyInstances[classType.Name] = new Notify(classType.Name);
         }
         return _notifyInstances[classType.Name];
      }
      public static Dictionary<string, Notify> NotifyInstances { get { return _notifyInstances; } set { _notifyInstances = value; } }

      // Normal match defined styles.
      [System.Diagnostics.Conditional ( "DEBUG" )]
      public void Debug ( UnityEngine.Object source, string msg, params object[] args)
      {
         // Wont even compile if not a DEBUG pass.
         Log(source, _className, msg, MessageTypes.Debug, false, args);
      }
      /// <summary>
      /// Calls to methods with this attribute are removed at compile time unless DEBUG is defined,
      /// and their arguments are not evaluated either.
      /// </summary>
      [System.Diagnostics.Conditional ( "DEBUG" )]
      public void DebugTrace ( UnityEngine.Object source, string msg, params object[] args )
      {
         // Wont even compile if not a DEBUG pass.
         Log ( source, _className, msg, MessageTypes.Debug, true, args );
      }

      public void Info ( UnityEngine.Object source, string msg, params object[] args )
      {
         Log ( source, _className, msg, MessageTypes.Info, false, args );
      }
      public void InfoTrace ( UnityEngine.Object source, string msg, params object[] args )
      {
         Log ( source, _className, msg, MessageTypes.Info, true, args );
      }

      public void Warning ( UnityEngine.Object source, string msg, params object[] args)
      {
         Log(source, _className, msg, MessageTypes.Warning, false, args);
      }
      public void WarningTrace ( UnityEngine.Object source, string msg, params object[] args )
      {
         Log ( source, _className, msg, MessageTypes.Warning, true, args );
      }

      /// <summary>
      /// Error asks for a stack trace by default; ErrorNoTrace opts out, which is the reverse of
      /// the other levels.
      /// </summary>
      public void Error ( UnityEngine.Object source, string msg, params object[] args )
      {
         Log ( source, _className, msg, MessageTypes.Error, true, args );
      }
      public void ErrorNoTrace ( UnityEngine.Object source, string msg, params object[] args )
      {
         Log ( source, _className, msg, MessageTypes.Error, false, args );
      }

      /// <summary>
      /// Example: with the global level at Info and an override of Error for "Player", a Warning
      /// from Player is rejected while a Warning from any other class passes.
      /// </summary>
      public static bool IsLogAllowed(MessageTypes severity, string classStr)
      {
         if( _severityOverrides.ContainsKey(classStr))
         {
            MessageTypes overrideValue = _severityOverrides[classStr];
            if (severity >= overrideValue)
                return true;
            else
                return false;
         }
         else if( severity >= _globalSeverity )
         {
            return true;
         }

         return false;
      }
      /// <summary>
      /// Static, so every instance shares the configured processes; an instance only supplies its
      /// class name.
      /// </summary>
      static void Log ( UnityEngine.Object source, string className, string unformatedMsg, MessageTypes severity, bool generateTrace, params object[] args )
      {
         if ( IsLogAllowed(severity, className) ) 
         {

            string msg;
            // Format runs only when arguments are given, so literal braces without arguments log
            // unchanged; with arguments, braces must be valid format items or string.Format
            // throws.
            if ( args.Length > 0 )
               msg = string.Format ( unformatedMsg, args );
            else
               msg = unformatedMsg;


            // Prefixes the class name, e.g. "Player:spawned", before filters and formatters see
            // the text.
            msg = string.Format ( "{0}:{1}", className, msg );

            // An allowed severity with no registered process is dropped without output.
            if (messageTypeToNotifyProcesses.ContainsKey(severity))
            {
               List<NotifyProcess> notifyProcesses = messageTypeToNotifyProcesses[severity];

               // each log process that matches the current log reportLevel
               string trace = null;
               // The stack trace is captured at most once per message and shared by every process
               // that needs it.
               foreach (NotifyProcess notifyProcess in notifyProcesses)
               {
                  // Fresh copies for each process keep one process's filters from changing what
                  // the next process receives.
                  string tmpClassName = className;
                  string tmpMsg = msg;
                  MessageTypes tmpSeverity = severity;
                  bool tempGenerateTrace = generateTrace;

                  bool skip = false;
                  // check the filters
                  foreach (ILogFilter filter in notifyProcess._logFilters)
                  {
                     // A filter may rewrite the message, class name and severity by ref; returning
                     // true drops the message for this process only and skips the remaining
                     // filters.
                     if (filter.FilterMessage(ref tmpMsg, ref tmpClassName, ref tmpSeverity, ref tempGenerateTrace))
                     {
                        skip = true;
                        break;
                     }
                  }

                  if (!skip)
                  {
                     string parsedMsg;
                     // format the log
                     if (tempGenerateTrace)
                     {
                        if (trace == null)
                        {
                           // Taken here, so the trace also includes the logging frames themselves.
                           trace = Environment.StackTrace;
                        }
                        parsedMsg = notifyProcess._logFormatter.Parse(tmpMsg, tmpClassName, tmpSeverity, trace);
                     }
                     else
                     {
                        parsedMsg = notifyProcess._logFormatter.Parse(tmpMsg, tmpClassName, tmpSeverity, null);
                     }
                     // output the log to each destination
                     foreach (ILogHandler output in notifyProcess._logHandlers)
                     {
                        output.Log(source, parsedMsg);
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Trims the input and capitalizes only the first letter, e.g. " wARNING " becomes "Warning",
      /// then parses it as a MessageTypes name; unknown names throw in Enum.Parse and blank input
      /// throws in Substring.
      /// </summary>
      public static MessageTypes String2Severity(string severityStr)
      {
         string strVal = severityStr.Trim();
         strVal = strVal.ToLower(); // to get rid of Upper Case letters.

         // upper case the first letter
         string first = strVal.Substring(0, 1);
         first = first.ToUpper();
         string rest = strVal.Substring(1);
         strVal = first + rest;

         return (MessageTypes)Enum.Parse(typeof(MessageTypes), strVal);
      }

      /// <summary>
      /// Turns any exception from String2Severity, including one from blank input, into false.
      /// </summary>
      public static bool IsStringTypeSeverity(string severityStr)
      {
         try
         {
            String2Severity(severityStr);
            return true;
         }
         catch (Exception)
         {
            return false;
         }
      }

      /// <summary>
      /// Adds or replaces the override; the key must match the Type.Name used by GetInstance to
      /// take effect.
      /// </summary>
      public static void SetSeverityOverride(string classStr, MessageTypes severity)
      {
         _severityOverrides[classStr] = severity;
      }

      /// <summary>
      /// Re-registering a name replaces the entry, but processes already built keep the instances
      /// they resolved earlier.
      /// </summary>
      public static void AddLogHandler(string logHandlerName, ILogHandler logHandler)
      {
         _nameToLogHandler[logHandlerName] = logHandler;
      }

      public static void AddLogFormatter(string logFormatterName, ILogFormatter logFormatter)
      {
         _nameToLogFormatter[logFormatterName] = logFormatter;
      }

      public static void AddLogFilter(string logFilterName, ILogFilter logFilter)
      {
         _nameToLogFilter[logFilterName] = logFilter;
      }

      public static void AddLogProcess(string[] logHandlerNames, string logFormatterName, string[] logFilterNames, MessageTypes reportLevel )
      {
         AddLogProcess(logHandlerNames, logFormatterName, logFilterNames, reportLevel, true);
      }

      /// <summary>
      /// Every name must already be registered; an unknown name throws KeyNotFoundException before
      /// anything is added.
      /// </summary>
      public static void AddLogProcess(string[] logHandlerNames, string logFormatterName, string[] logFilterNames, MessageTypes reportLevel, bool propagate )
      {
         // convert from string names to instances
         ILogHandler[] logHandlers = new ILogHandler[logHandlerNames.Length];
         for ( int i = 0; i < logHandlerNames.Length; ++i )
         {
            logHandlers[i] = _nameToLogHandler[logHandlerNames[i]];
         }
         ILogFormatter logFormatter = _nameToLogFormatter[logFormatterName];
         ILogFilter[] logFilters = new ILogFilter[logFilterNames.Length];
         for ( int i = 0; i < logFilterNames.Length; ++i )
         {
            logFilters[i] = _nameToLogFilter[logFilterNames[i]];
         }

         // Create the processing object
         NotifyProcess newProcess = new NotifyProcess( logHandlers, logFormatter, logFilters );

         AddLogProcess(newProcess, reportLevel, propagate);
      }

      /// <summary>
      /// With propagate, the process is added to reportLevel and every later value up to Error,
      /// e.g. Warning adds it to Warning and Error; without propagate, only reportLevel gets it.
      /// Adding the same process twice outputs each message twice.
      /// </summary>
      public static void AddLogProcess(NotifyProcess newProcess, MessageTypes reportLevel, bool propagate )
      {
         // add it to each report level the user wants
         for (MessageTypes i = reportLevel; (propagate && (i <= MessageTypes.Error)) || (!propagate && i == reportLevel); ++i)
         {
            List<NotifyProcess> logProcesses;
            if (messageTypeToNotifyProcesses.ContainsKey(i))
            {
               logProcesses = messageTypeToNotifyProcesses[i];
            }
            else
            {
               logProcesses = new List<NotifyProcess>();
               messageTypeToNotifyProcesses[i] = logProcesses;
            }
            logProcesses.Add(newProcess);
         }
      }

      /// <summary>
      /// Removes processes and registered names but keeps the severities, overrides and cached
      /// instances, so messages are dropped until new processes are added.
      /// </summary>
      public static void ClearLogProcesses( )
      {
         messageTypeToNotifyProcesses.Clear();
         _nameToLogHandler.Clear();
         _nameToLogFormatter.Clear();
         _nameToLogFilter.Clear();
      }

      /// <summary>
      /// Returns true when either prefs key exists; an exception from PlayerPrefs is logged and
      /// reported as false.
      /// </summary>
      public static bool LoadFromPrefs()
      {
         bool retval = false;
         try
         {
            if(PlayerPrefs.HasKey(GLOBAL_SEVERITY_PREFS))
            {
               retval = true;
            }
            if(PlayerPrefs.HasKey(SEVERITY_OVERRIDES_PREFS))
            {
               retval = true;
            }
            return retval;
         }
         catch (Exception e)
         {
            UnityEngine.Debug.LogException(e);
            return false;
         }
      }

      public static void SaveToPrefs()
      {
      }

      /// <summary>
      /// Only the stored keys are deleted; the in-memory severities and overrides are unchanged.
      /// </summary>
      public static void ClearFromPrefs()
      {
         PlayerPrefs.DeleteKey(GLOBAL_SEVERITY_PREFS);
         PlayerPrefs.DeleteKey(SEVERITY_OVERRIDES_PREFS);
      }


   }
}
