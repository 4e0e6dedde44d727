// Stand-in for the Unity engine: Debug, the log written to the console (and raised as Application.logMessageReceived).
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{

		static void write(LogType type, object message, string stack_trace = "")
		{
			var text = message?.ToString() ?? "Null";
			Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.raise_log(text, stack_trace, type);
		}
		public static void Log(object message) { write(LogType.Log, message); }
		public static void LogWarning(object message) { write(LogType.Warning, message); }
		public static void LogError(object message) { write(LogType.Error, message); }
		public static void LogException(Exception exception)
		{
			Console.Out.WriteLine("Exception: " + exception);
			Application.raise_log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		/// <summary>
		/// An empty body here; in the Unity editor this pauses play mode.
		/// </summary>
		public static void Break() { }
	}
}
