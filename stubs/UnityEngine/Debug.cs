// Stand-in for UnityEngine.Debug and Gizmos: messages go to the console and to the log callback the host or a test
// registers; gizmos are editor drawing and draw nothing here.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static LogCallback logCallback;

		public static void Log(object message)
		{
			Write(message, LogType.Log);
		}

		public static void LogWarning(object message)
		{
			Write(message, LogType.Warning);
		}

		public static void LogError(object message)
		{
			Write(message, LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			Write(exception, LogType.Exception);
		}

		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type + ": " + text);
			if (logCallback != null)
			{
				logCallback(text, string.Empty, type);
			}
		}
	}

	public static class Gizmos
	{
		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
