// Stand-in for the Unity engine: Debug, log lines through EngineHost.LogSink ("[W]"/"[E]" mark warnings and errors).
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		static readonly object s_lock = new object();   // the game logs from its network threads too

		static void Write(string prefix, object message)
		{
			string line = prefix + (message == null ? "Null" : message.ToString());
			lock (s_lock)
			{
				Action<string> sink = EngineHost.LogSink;
				if (sink != null)
					sink(line);
			}
		}

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void Log(object message, Object context)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("[W] ", message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write("[W] ", message);
		}

		public static void LogError(object message)
		{
			Write("[E] ", message);
		}

		public static void LogError(object message, Object context)
		{
			Write("[E] ", message);
		}

		// The exception with its stack trace.
		public static void LogException(Exception exception)
		{
			Write("[E] ", exception);
		}
	}
}
