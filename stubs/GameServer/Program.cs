// Stands in for the game's servers: the HTTP gate, the TCP dispatch server and the game server, on 127.0.0.1.
// Usage: GameServer [--settings FILE] [key=value ...]   (the settings are settings.txt beside the program;
// key=value arguments override them, e.g. latest_version=1.0.1). Runs until it is stopped (Ctrl+C).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "settings.txt");
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--settings")
					file = Path.GetFullPath(args[i + 1]);
			}
			Settings settings = Settings.Load(file);
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--settings")
					i++;
				else if (args[i].Contains('='))
					settings.Set(args[i]);
				else
				{
					Console.Error.WriteLine("usage: GameServer [--settings FILE] [key=value ...]");
					return 2;
				}
			}
			new Server(settings).Start();
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
