// Stand-in for UnityEngine.Debug: the player log, written to stderr.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void LogError(object message) {
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception) {
			Console.Error.WriteLine("Exception: " + exception);
		}
	}
}
