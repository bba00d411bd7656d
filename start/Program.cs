// The start: does the host's part. It seeds Random, registers the scene and resources, loads the scene, then runs frames and turns typed commands (one a line, from standard input) into input.
using System;
using UnityEngine.Host;

namespace Start
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int seed = args.Length > 1 && args[0] == "--seed" ? int.Parse(args[1]) : 1;
			Game.Boot(seed);
			var commands = new Commands();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				try
				{
					commands.Run(line);
				}
				catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
				{
					Console.WriteLine("? " + line + " (" + e.Message + ")");
				}
			}
			return 0;
		}
	}
}
