// Stand-in for the screen of the plain renderer: the lines the start's `screen` command prints (UI elements that show something, the IMGUI controls of the last OnGUI pass, the cursor, the main camera's place, the sounds playing, visible world objects).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

namespace UnityEngine.Host
{
	public static class HostScreen
	{
		public static List<string> Lines()
		{
			var ui = new List<string>();
			var world = new List<string>();
			foreach (GameObject go in Engine.SceneObjects.ToArray())
				if (go.transform.parent == null)
					Visit(go.transform, ui, world);
			foreach (var (kind, text, on) in GUI.lastPass)
				ui.Add(kind == "Toggle" ? $"gui Toggle {Quote(text)} {(on ? "on" : "off")}" : $"gui {kind} {Quote(text)}");
			if (Cursor.texture != null)
				ui.Add($"cursor {Quote(Cursor.texture.name)}");
			if (Camera.main != null)
				ui.Add($"camera {Quote(Camera.main.name)} {Point(Camera.main.transform.position)}");
			ui.AddRange(world);
			return ui;
		}

		static void Visit(Transform t, List<string> ui, List<string> world)
		{
			GameObject go = t.gameObject;
			if (!go.activeInHierarchy)
				return;
			string path = Quote(Path(t));
			bool shown = Canvas.Enabled(go) && CanvasGroup.Allows(go, g => g.alpha > 0f);
			bool rendered = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c is Renderer r && r.enabled)
					rendered = true;
				if (!(c is Behaviour b) || !b.enabled)
					continue;
				// UI only where it is drawn: under an enabled canvas, not faded out.
				switch (shown ? c : null)
				{
					case Text text when !string.IsNullOrEmpty(text.text):
						ui.Add($"ui Text {Quote(text.text)} {path}");
						break;
					case Image image when image.overrideSprite != null:
						ui.Add($"ui Image {Quote(image.overrideSprite.name)} {path}");
						break;
					case Slider slider:
						ui.Add($"ui Slider {Number(slider.value)} {path}");
						break;
					case InputField field:
						ui.Add($"ui InputField {Quote(field.text)} {path}{(field.isFocused ? " focused" : "")}");
						break;
					case Button button:
						Text label = button.GetComponentInChildren<Text>();
						ui.Add($"ui Button {Quote(label != null ? label.text : "")} {path}{(button.IsInteractable() ? "" : " off")}");
						break;
				}
				if (c is AudioSource source)
					foreach (AudioClip clip in source.Sounding())
						ui.Add($"sound {Quote(clip.name)} {path}");
				if (shown && c.GetType().Name == "EnergyBar")
					ui.Add($"ui EnergyBar {Member(c, "valueCurrent")} {path}");
			}
			if (rendered)
				world.Add($"world {Quote(go.name)} {Point(t.position)}");
			foreach (Transform child in t.children.ToArray())
				Visit(child, ui, world);
		}

		static string Path(Transform t) => t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;
		static string Quote(string s) => "'" + s.Replace("\n", "\\n") + "'";
		static string Point(Vector3 p) => $"({Number(p.x)}, {Number(p.y)}, {Number(p.z)})";
		static string Number(float f) => f.ToString("0.0#", CultureInfo.InvariantCulture);

		static object Member(object o, string name) =>
			o.GetType().GetField(name)?.GetValue(o) ?? o.GetType().GetProperty(name)?.GetValue(o);
	}
}
