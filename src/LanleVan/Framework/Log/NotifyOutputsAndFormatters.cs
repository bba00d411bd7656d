/*
 * Provides output handlers that write rendered text to the Unity console at log, warning or error
 * level, or to standard output. Also provides two formatters that turn message parts into that
 * text.
 */
using UnityEngine;

namespace LanleVan.Framework.Log
{
   // Unity Specific Logging Outputs
   public class UnityLogOutput : ILogHandler
   {
      public UnityLogOutput(){}

      /// <summary>
      /// Passing source lets the Unity console link the entry to that object.
      /// </summary>
      public void Log (Object source, string msg)
      {
         UnityEngine.Debug.Log(msg, source);
      }
   }
   public class UnityWarningOutput : ILogHandler
   {
      public UnityWarningOutput(){}

      public void Log (Object source, string msg)
      {
         UnityEngine.Debug.LogWarning(msg, source);
      }
   }
   public class UnityErrorOutput : ILogHandler
   {
      public UnityErrorOutput(){}

      public void Log (Object source, string msg)
      {
         UnityEngine.Debug.LogError(msg, source);
      }
   }

   public class ConsoleOutput : ILogHandler
   {
      public ConsoleOutput(){}

      /// <summary>
      /// Ignores source; only the text is written.
      /// </summary>
      public void Log (Object source, string msg)
      {
         System.Console.WriteLine(msg);
      }
   }

   // .net string formatter.
   public class DefaultFormat : ILogFormatter
   {
      public DefaultFormat(){}

      /// <summary>
      /// Example: a Warning from Player whose message is "Player:hit" renders as
      /// "Warning:Player|Player:hit", because Log has already added the class prefix.
      /// </summary>
      public string Parse(string msg, string className, MessageTypes severity, string trace)
      {
         // stick the severity at the front of the message.
         if ( trace != null )
            return severity.ToString() + ":" + className + "|" + msg + "\n" + trace;
         else
            return severity.ToString() + ":" + className + "|" + msg ;
      }
   }
   public class RawFormat : ILogFormatter
   {
      public RawFormat(){}

      /// <summary>
      /// Returns the message unchanged, with the trace on a new line when one was captured.
      /// </summary>
      public string Parse(string msg, string className, MessageTypes severity, string trace)
      {
         if ( trace != null )
            return msg + "\n" + trace;
         else
            return msg;
      }
   }
}
