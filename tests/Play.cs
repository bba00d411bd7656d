/*
 * Drives the game for the tests: Boot subscribes once to Unity's log, clears the collected
 * messages and boots the start's game, and Run hands each command line, in order, to a new
 * Start.Commands. Screen and Shows read the host screen's lines, and Until steps engine frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Host;

namespace Tests
{
	// Runs the game through the start's own scene and commands.
	public static class Play
	{
		static readonly List<string> _log = new List<string>();
		static bool _listening;

		public static IReadOnlyList<string> Log => _log;

		public static void Boot(params string[] commands)
		{
			if (!_listening)
			{
				Application.logMessageReceived += (text, trace, type) => _log.Add(text);
				_listening = true;
			}
			_log.Clear();
			Start.Game.Boot(1);
			Run(commands);
		}

		public static void Run(params string[] commands)
		{
			var run = new Start.Commands();
			foreach (string line in commands)
				run.Run(line);
		}

		public static string[] Screen() => HostScreen.Lines().ToArray();
		public static bool Shows(string text) => HostScreen.Lines().Any(l => l.Contains(text));

		public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

		// Runs frames until the condition holds, at most the given number.
		public static bool Until(System.Func<bool> condition, int frames = 600)
		{
			for (int i = 0; i < frames && !condition(); i++)
				Engine.Frame();
			// The condition is checked once more after the loop, so a limit of zero frames still
			// reports the current state; running out of frames gives false.
			return condition();
		}
	}
}
