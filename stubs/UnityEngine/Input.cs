// Stand-in for UnityEngine.Input, KeyCode, Cursor and Screen: keys and mouse buttons held, pressed and released this frame, and the mouse position, as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Values count up from 0 in the listed order, unlike Unity's KeyCode, where many keys take
	/// their character codes, for example Space is 32 and A is 97.
	/// </summary>
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete, BackQuote,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0, Mouse1, Mouse2
	}

	public enum CursorMode { Auto }

	public static class Input
	{
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>(), _released = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _pressedNow = new HashSet<KeyCode>(), _releasedNow = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		public static string inputString { get; private set; } = "";
		static string _typed = "";

		public static bool GetKey(KeyCode key) => _held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => _pressedNow.Contains(key);
		public static bool GetKeyUp(KeyCode key) => _releasedNow.Contains(key);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

		// Host side: the start turns typed commands into these.

		internal static void Press(KeyCode key)
		{
			if (_held.Add(key))
				_pressed.Add(key);
		}

		internal static void Release(KeyCode key)
		{
			if (_held.Remove(key))
				_released.Add(key);
		}

		internal static void Type(string text) => _typed += text;

		internal static void BeginFrame()
		{
			_pressedNow.Clear();
			_pressedNow.UnionWith(_pressed);
			_releasedNow.Clear();
			_releasedNow.UnionWith(_released);
			_pressed.Clear();
			_released.Clear();
			inputString = _typed;
			_typed = "";
		}

		internal static void Reset()
		{
			_held.Clear();
			_pressed.Clear();
			_released.Clear();
			BeginFrame();
			mousePosition = Vector3.zero;
		}
	}

	public static class Cursor
	{
		public static Texture2D texture { get; private set; }
		/// <summary>
		/// The hotspot and cursorMode arguments are ignored here, unlike Unity, which uses the
		/// hotspot as the cursor's click point.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720 here, unlike Unity, which reports the actual window
		/// size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}
}
