// Plain stand-in for the game's server: listens on 127.0.0.1 at the port of the client's RenbeDorSettings asset.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		// dotnet run --project stubs/GameServer [port] [dataDir]
		// Env vars GAME_SERVER_PORT and GAME_SERVER_DATA do the same; port 0 takes any free port.
		public static int Main(string[] args)
		{
			string asset = FindUp(Path.Combine("src", "RenbeDor", "Resources", "RenbeDorSettings.asset"));
			string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			int port = 0, gameId = 1;
			if (asset != null)
			{
				foreach (string line in File.ReadAllLines(asset))
				{
					string[] kv = line.Split(':', 2);
					if (kv.Length == 2 && kv[0].Trim() == "serverPort")
						port = int.Parse(kv[1].Trim());
					if (kv.Length == 2 && kv[0].Trim() == "gameId" && int.Parse(kv[1].Trim()) != 0)
						gameId = int.Parse(kv[1].Trim());
				}
			}
			if (!string.IsNullOrEmpty(portText))
				port = int.Parse(portText);
			else if (asset == null)
			{
				Console.Error.WriteLine("RenbeDorSettings.asset not found; give the port as an argument");
				return 1;
			}

			string csproj = FindUp("GameServer.csproj") ?? FindUp(Path.Combine("stubs", "GameServer", "GameServer.csproj"));
			string project = csproj == null ? null : Path.GetDirectoryName(csproj);
			string dataDir = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			if (string.IsNullOrEmpty(dataDir))
				dataDir = project != null ? Path.Combine(project, "data") : Path.Combine(Path.GetTempPath(), "gameserver-data");
			string setup = Path.Combine(AppContext.BaseDirectory, "newaccount.json");
			if (!File.Exists(setup) && project != null)
				setup = Path.Combine(project, "newaccount.json");

			Store store = new Store(dataDir, setup);
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
			Console.WriteLine("data in " + Path.GetFullPath(dataDir));
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Session session = new Session(client, store, gameId);
				new Thread(session.Run) { IsBackground = true }.Start();
			}
		}

		// Looks for a relative path in the working directory, the program's directory and each of their parents.
		private static string FindUp(string relative)
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string path = Path.Combine(d.FullName, relative);
					if (File.Exists(path))
						return path;
				}
			}
			return null;
		}
	}
}
