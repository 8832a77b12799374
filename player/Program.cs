using System;

namespace Player
{
	/// <summary>
	/// The start program: `dotnet run --project player [-- --seed N]` reads one command a line from standard input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int seed = 1;
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--seed")
					seed = int.Parse(args[i + 1]);
			Session session = new Session(seed);
			Console.Write(session.Run());
			string line;
			while (!session.Quit && (line = Console.ReadLine()) != null)
				Console.Write(session.Run(line));
			return 0;
		}
	}
}
