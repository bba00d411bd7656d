// Turns typed commands into frames and input.
using System;
using UnityEngine;
using UnityEngine.Host;

namespace Start
{
	public class Commands
	{
		public void Run(string line)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				return;
			switch (words[0])
			{
				case "wait":
					Engine.Frames(int.Parse(words[1]));
					break;
				case "key":
					KeyCode key = Key(words[1]);
					HostInput.Press(key);
					Engine.Frame();
					HostInput.Release(key);
					Engine.Frame();
					break;
				case "hold":
					HostInput.Press(Key(words[1]));
					break;
				case "release":
					HostInput.Release(Key(words[1]));
					break;
				default:
					Console.WriteLine("? unknown command: " + line);
					break;
			}
		}

		static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}
}
