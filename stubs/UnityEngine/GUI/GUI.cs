// Stand-in for UnityEngine.GUI, GUILayout, GUIStyle, GUISkin and GUILayoutOption (IMGUI): OnGUI runs once a frame after the cameras; labels, buttons and toggles are recorded for the plain renderer, and the host can press a button or toggle by its label.
using System.Collections.Generic;
using UnityEngine.Host;

namespace UnityEngine
{
	public static class GUI
	{
		static GUISkin _skin;
		static List<(string kind, string text, bool on)> _recording = new List<(string, string, bool)>();
		internal static List<(string kind, string text, bool on)> lastPass = new List<(string, string, bool)>();
		internal static string pressedLabel;

		public static GUISkin skin => _skin ??= new GUISkin();

		public static void DrawTexture(Rect position, Texture image) { }

		// Called by the engine once a frame after the cameras render: OnGUI on every active, enabled behaviour that has one.
		internal static void RunPass()
		{
			_recording = new List<(string, string, bool)>();
			foreach (MonoBehaviour b in Engine.Behaviours())
				if (b.started && b.isActiveAndEnabled && !b.destroyed && Engine.Methods(b.GetType(), "OnGUI").Length > 0)
					Engine.Send(b, "OnGUI");
			lastPass = _recording;
			pressedLabel = null;
		}

		internal static void Record(string kind, string text, bool on) => _recording.Add((kind, text, on));

		// True once for the control the host pressed.
		internal static bool Pressed(string text)
		{
			if (pressedLabel == null || pressedLabel != text)
				return false;
			pressedLabel = null;
			return true;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) => GUI.Record("Label", text, false);

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.Record("Button", text, false);
			return GUI.Pressed(text);
		}

		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Record("Toggle", text, value);
			return GUI.Pressed(text) ? !value : value;
		}

		public static void Space(float pixels) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
		public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption();
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class GUIStyle { }

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
	}
}
