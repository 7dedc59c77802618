// Stand-in for UnityEngine.Debug: writes log lines to standard output with a level prefix.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Prints to standard output only, with no stack trace, unlike Unity's console log.
		/// </summary>
		public static void Log(object message) => Console.WriteLine("[Log] " + message);
		public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
		public static void LogError(object message) => Console.WriteLine("[Error] " + message);
		public static void LogException(Exception exception) => Console.WriteLine("[Exception] " + exception);
	}

	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}

		public UnityException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
