// Turns typed commands into frames and input: keys, mouse moves, clicks and drags on world points or on named UI objects, typed text, and the screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Host;

namespace Start
{
	public class Commands
	{
		const int DragSteps = 4;
		const float GlideStep = 40f;

		public void Run(string line)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				return;
			string rest = line.Trim().Substring(words[0].Length).Trim();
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
				case "click":
				case "rclick":
					Click(words[0] == "click" ? KeyCode.Mouse0 : KeyCode.Mouse1, rest);
					break;
				case "point":
					Glide(Number(words[1]), Number(words[2]));
					break;
				case "drag":
				case "rdrag":
					Drag(words[0] == "drag" ? KeyCode.Mouse0 : KeyCode.Mouse1, words);
					break;
				case "type":
					HostInput.Type(rest.Replace("\\b", "\b"));
					Engine.Frame();
					break;
				case "screen":
					foreach (string shown in HostScreen.Lines())
						Console.WriteLine(shown);
					break;
				default:
					Console.WriteLine("? unknown command: " + line);
					break;
			}
		}

		// A world point: the mouse glides there first (hovering); a UI object: the mouse presses at its place, and what covers it takes the click.
		void Click(KeyCode button, string target)
		{
			string[] xz = target.Split(' ');
			if (xz.Length == 2 && IsNumber(xz[0]) && IsNumber(xz[1]))
				Glide(Number(xz[0]), Number(xz[1]));
			else
			{
				GameObject ui = FindUI(target);
				if (ui == null)
				{
					// No UI object of that name: an IMGUI button or toggle with that label, in the next OnGUI pass.
					HostGUI.Press(target);
					Engine.Frame();
					return;
				}
				HostInput.MoveMouse(ui.transform.position);
			}
			HostInput.Press(button);
			Engine.Frame();
			HostInput.Release(button);
			Engine.Frame();
		}

		// drag X1 Z1 X2 Z2 (world points), or drag NAME TARGET where TARGET is a UI object's name or X Z.
		void Drag(KeyCode button, string[] words)
		{
			bool fromWorld = words.Length == 5 && IsNumber(words[1]);
			Vector3 from, to;
			if (fromWorld)
			{
				from = ScreenPoint(Number(words[1]), Number(words[2]));
				to = ScreenPoint(Number(words[3]), Number(words[4]));
			}
			else
			{
				from = (FindUI(words[1]) ?? throw new ArgumentException("no UI object " + words[1])).transform.position;
				bool toWorld = words.Length == 4 && IsNumber(words[2]);
				to = toWorld ? ScreenPoint(Number(words[2]), Number(words[3])) : (FindUI(words[2]) ?? throw new ArgumentException("no UI object " + words[2])).transform.position;
			}
			HostInput.MoveMouse(from);
			HostInput.Press(button);
			Engine.Frame();
			for (int i = 1; i <= DragSteps; i++)
			{
				HostInput.MoveMouse(Vector3.Lerp(from, to, (float)i / DragSteps));
				Engine.Frame();
			}
			HostInput.Release(button);
			Engine.Frame();
		}

		// The mouse moves onto the world point as a hand moves it, a frame a step of at most GlideStep pixels (hovering what it passes, no press), following the view if it moves.
		static void Glide(float x, float z)
		{
			Vector3 from = Input.mousePosition;
			int steps = Math.Max(DragSteps, (int)Math.Ceiling(Vector3.Distance(from, ScreenPoint(x, z)) / GlideStep));
			for (int i = 1; i <= steps; i++)
			{
				HostInput.MoveMouse(Vector3.Lerp(from, ScreenPoint(x, z), (float)i / steps));
				Engine.Frame();
			}
		}

		static Vector3 ScreenPoint(float x, float z)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z));
			return new Vector3(p.x, p.y, 0f);
		}

		// The active UI object with that name on a canvas the pointer can hit (with a raycaster), else the one whose Text shows that text (a crew member's portrait by its name); the last found wins, as later siblings draw on top.
		// OWNER/NAME: the one next to what OWNER names (under its parent), e.g. Ada/Item1 in Ada's portrait.
		static GameObject FindUI(string name)
		{
			int slash = name.LastIndexOf('/');
			Transform within = slash > 0 ? FindUI(name.Substring(0, slash))?.transform.parent : null;
			if (slash > 0 && within == null)
				return null;
			name = name.Substring(slash + 1);
			GameObject found = null, shows = null;
			foreach (RectTransform rect in UnityEngine.Object.FindObjectsOfType<RectTransform>().Where(r => (within == null || r.IsChildOf(within)) && r.GetComponentInParent<UnityEngine.UI.GraphicRaycaster>() != null))
				if (rect.gameObject.name == name)
					found = rect.gameObject;
				else if (rect.GetComponent<UnityEngine.UI.Text>() is UnityEngine.UI.Text text && text.text == name)
					shows = rect.gameObject;
			return found ?? shows;
		}

		static bool IsNumber(string s) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
		static float Number(string s) => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
		static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}
}
