// Stand-in for UnityEngine.Debug: log lines on the console (errors on stderr).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine("[Log] " + message);
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("[Warning] " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("[Error] " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("[Exception] " + exception);
		}
	}
}
