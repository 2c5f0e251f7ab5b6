using System;

// Starts the game: `dotnet run --project host -- [--server URL] [--data DIR]`, then one command a line on stdin.
static class Program {
	static void Main(string[] args) {
		string server = "http://localhost:8089/", data = null;
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--server")
				server = args[++i];
			else if (args[i] == "--data")
				data = args[++i];
		}
		GameHost host = new GameHost(server, data);
		host.Start();
		Console.Write(host.TakeOutput());
		string line;
		while (!host.Quit && (line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			Console.Write(host.Run(line));
		}
	}
}
