// The start: `dotnet run --project host -- [ip] [port]` (default 127.0.0.1 6667) boots the game as
// Unity would and runs its frames until Ctrl+C. What the game logs goes to the console.
using System;
using System.Threading;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string ip = args.Length > 0 ? args[0] : "127.0.0.1";
			int port = args.Length > 1 ? int.Parse(args[1]) : 6667;
			bool stop = false;
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };
			Boot.Start(ip, port);
			while (!stop)
			{
				Engine.Frame();
				Thread.Sleep(33);
			}
			return 0;
		}
	}
}
