// Stand-in for UnityEngine.Application, Resources, PlayerPrefs and SceneManagement: scene loads go through the host's registered scene builders.
using System;
using System.Collections.Generic;
using UnityEngine.Host;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		/// <summary>
		/// Always true in this stub, unlike Unity, where it is false in the editor outside play
		/// mode.
		/// </summary>
		public static bool isPlaying => true;
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName => Engine.LoadedScene;

		public static AsyncOperation LoadLevelAsync(string name) => Engine.LoadSceneAsync(name);
		/// <summary>
		/// Only prints the link; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);

		internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
	}

	public static class Resources
	{
		public static Object Load(string path) => Engine.Resources.TryGetValue(path, out Object asset) ? asset : null;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only and filled by nothing here, so HasKey gives false; Unity keeps prefs
		/// between runs.
		/// </summary>
		static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public static bool HasKey(string key) => _values.ContainsKey(key);
		public static void DeleteKey(string key) => _values.Remove(key);
	}
}

namespace UnityEngine.SceneManagement
{
	// Named by a using; nothing in it is called.
	internal static class SceneManager { }
}
