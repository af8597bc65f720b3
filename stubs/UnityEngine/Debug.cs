// Stand-in for the Unity engine: Debug, logging to the console (and to the callback Application.RegisterLogCallback set).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		internal static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log)
				Console.Out.WriteLine(text);
			else
				Console.Error.WriteLine(type + ": " + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
			Application.ReportLog(text, stackTrace ?? "", type);
		}

		//! Only a log callback reads the stack of a message: without one it is not taken.
		static string Stack() { return Application.HasLogCallback ? Environment.StackTrace : ""; }

		public static void Log(object message) { Write(LogType.Log, message, Stack()); }
		/// <summary>
		/// The context is dropped here and the message is logged alone; Unity also uses the context
		/// to point at that object from the editor console.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, Stack()); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message, Stack()); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}
}
