// The stand-in game server (not the real one: no accounts, no persistence). Console start:
// `dotnet run --project stubs/GameServer -- [port]`, listening on 127.0.0.1 only.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 6667;
			Server server = new Server();
			server.Start(port);
			Console.WriteLine("Stand-in game server listening on 127.0.0.1:" + server.Port + " (Ctrl+C stops it)");
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
