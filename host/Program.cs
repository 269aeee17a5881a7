// The start: loads Splash, or the scene named by the argument, and runs the commands read from
// standard input until the input ends or the game quits.
using System;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Scenes.Reset();
			Engine.Load(args.Length > 0 ? args[0] : "Splash");
			Runner runner = new Runner(Console.Out);
			string line;
			while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
			{
				runner.Execute(line);
				// The last status line shows the quit, also when a call quit.
				if (Engine.HasQuit && !line.TrimStart().StartsWith("frames")) Console.WriteLine(Runner.Status());
			}
		}
	}
}
