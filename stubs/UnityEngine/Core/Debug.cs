// Stand-in for UnityEngine's Debug (engine not available here): messages go to stderr unless the host silences them.
using System;
using StandIn;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception);
		public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
		/// <summary>
		/// Only logs a line in this stub, unlike Unity, where Debug.Break pauses the editor.
		/// </summary>
		public static void Break() => Write(LogType.Log, "Debug.Break()");

		static void Write(LogType type, object message)
		{
			string text = message?.ToString() ?? "Null";
			if (type == LogType.Error || type == LogType.Exception) Engine.Errors.Add(text);
			if (Engine.LogToConsole) Console.Error.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");
		}
	}
}
