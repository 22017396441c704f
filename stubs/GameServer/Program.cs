// Stand-in for the game's server (accounts, paid candy, no-ad status): `dotnet run --project stubs/GameServer -- 18080`.
using System;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		int port = 18080;
		if (args.Length > 0 && !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: GameServer [port]");
			return 2;
		}
		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
		using (Server.Start(port))
		{
			Console.WriteLine("game server on http://127.0.0.1:" + port + "/");
			stop.WaitOne();
		}
		return 0;
	}
}
