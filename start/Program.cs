using System;
using System.IO;

/// <summary>
/// The start: reads one command a line from standard input, or from the file given as argument,
/// and prints what each did. Options: --data DIR, --server-data DIR, --screen WxH, --device ID, --seed N,
/// --server off, --net off, --scene NAME, --log all. Lines starting with # are skipped.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scriptFile;
		StartOptions options = StartOptions.Parse(args, out scriptFile);
		TextReader input = scriptFile != null ? new StreamReader(scriptFile) : Console.In;
		bool echo = scriptFile != null || Console.IsInputRedirected;
		using (GameSession session = GameSession.Start(options))
		{
			string line;
			while (!session.QuitRequested && (line = input.ReadLine()) != null)
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
					continue;
				if (echo)
					Console.WriteLine("> " + line.Trim());
				Console.Write(session.Execute(line));
			}
		}
		return 0;
	}
}
