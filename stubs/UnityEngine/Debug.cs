// Stand-in for UnityEngine.Debug: log lines go to standard output (and to Application.logMessageReceived); drawing calls draw nothing.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message);
		/// <summary>
		/// The context object is dropped here; Unity uses it to point at that object from the
		/// console.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception);
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }

		static void Write(LogType type, object message)
		{
			string text = message?.ToString() ?? "Null";
			// Non-Log lines get their type as a prefix here, which Unity's console does not add to
			// the text.
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, type);
		}
	}
}
