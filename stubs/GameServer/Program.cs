// Stand-in for the game's server, run as a program: `dotnet run --project stubs/GameServer [port] [dataFolder]`.
// The port comes from the first argument, else GAMESERVER_PORT, else settings.json; the data folder
// from the second argument, else GAMESERVER_DATA, else the shipped data/ beside the program.
using System;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string baseDir = AppContext.BaseDirectory;
			JsonElement settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(baseDir, "settings.json"))).RootElement;
			string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAMESERVER_PORT") ?? settings.GetProperty("port").GetInt32().ToString();
			string data = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAMESERVER_DATA") ?? Path.Combine(baseDir, "data");

			Server server = new Server();
			server.Start(int.Parse(port), data);
			Console.WriteLine("GameServer on http://127.0.0.1:" + port + "/ serving " + Path.GetFullPath(data));

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			stop.WaitOne();
			server.Stop();
		}
	}
}
