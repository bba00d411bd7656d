/*
 * A single scene-wide manager that holds the style tokens used to colour debug names and the list
 * of visible debug panels. Awake claims the static instance and registers with GameManager under
 * debuggerKey. ToggleVisibility flips this component's enabled state, and panels add or remove
 * themselves through Register and Unregister.
 */
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Debugging;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Managers
{
	public class ActionDebuggerManager : MonoBehaviour, IDebugger
	{
		public DebugStyleToken crewActionStyleToken;
		public DebugStyleToken aiActionStyleToken;
		public DebugStyleToken exitConditionStyleToken;

		[SerializeField]
		private KeyCode debuggerKey = KeyCode.BackQuote;

		Vector2 scroll;
		System.Collections.Generic.List<ActionDebugger> debuggers = new System.Collections.Generic.List<ActionDebugger>();

		private static ActionDebuggerManager instance = null;

		public static ActionDebuggerManager Instance
		{
			get { return instance; }
		}

		//////////////////////////////////////////////////////////////////////////////

		private void Awake()
		{
			// Unity's object-to-bool conversion treats a destroyed instance as absent, so only a
			// live second manager throws.
			if (instance)
			{
				throw new System.Exception("Singleton Error.");
			}

			instance = this;

			GameManager.RegisterDebugger(debuggerKey, this);
		}

		public void ToggleVisibility()
		{
			enabled = !enabled;
		}

		private void OnGUI()
		{
			scroll = GUILayout.BeginScrollView(scroll);
			for (int i = 0; i < debuggers.Count; ++i)
			{
				debuggers[i].DrawGUI();
			}
			GUILayout.EndScrollView();
		}

		//////////////////////////////////////////////////////////////////////////////

		public void Register(ActionDebugger agent)
		{
			debuggers.Add(agent);
		}

		public void Unregister(ActionDebugger agent)
		{
			debuggers.Remove(agent);
		}
	}
}
