/*
 * An on-screen debug panel for one unit. When enabled, it joins the static agents list. Its window
 * has buttons for logging, LOS rendering, invulnerability, infinite ammo and hiding, then a
 * scrolled readout of movement state, node and the current action. Awake keeps the behavior as an
 * AI type, a crew type or both. Which of these casts succeeded decides what the readout shows, and
 * the crew branch wins. The static helpers turn actions and exit conditions into rich text through
 * the manager's style tokens. When the manager or a token is absent, they fall back to ToString.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Nullpoint.Behavior;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Managers;

namespace RENNOTIA.Nullpoint.Actions
{
	public class ActionDebugger : Modules.BaseModule<CompoundEntity>
	{
		/// <summary>
		/// The name, the agent readouts and the window position come from this field, while the
		/// toggles and the behavior casts go through the inherited Entity. DrawGUI draws nothing
		/// while this is null.
		/// </summary>
		public CompoundEntity entity;
		/// <summary>
		/// Filled in Awake by an as-cast, so each of these stays null when the behavior is not of
		/// that type instead of throwing.
		/// </summary>
		private AIBehaviors ai;
		private CrewAgentBehaviors crew;

		[SerializeField]
		private bool addToLogger = false;

		[System.NonSerialized]
		public Rect screenRect = new Rect(0.0F, 0.0F, 350.0F, 300.0F);

		[System.NonSerialized]
		private Vector2 scrollPos = Vector2.zero;

		/// <summary>
		/// Shared by every instance; OnEnable and OnDisable keep it limited to the panels that are
		/// currently enabled.
		/// </summary>
		public static List<ActionDebugger> agents = new List<ActionDebugger>();

		// Map of which behaviors are to be TRACKED for logging
		private static List<BasicBehaviors> logList = new List<BasicBehaviors>();

		//////////////////////////////////////////////////////////////////////////////////

		private void SetupLogger()
		{
			if (addToLogger && enabled)
			{
				AddToLogger(Entity.behavior);
			}
			else
			{
				RemoveFromLogger(Entity.behavior);
			}
		}

		//////////////////////////////////////////////////////////////////////////////

		protected override void Awake()
		{
			base.Awake();
			ai = Entity.behavior as AIBehaviors;
			crew = Entity.behavior as CrewAgentBehaviors;

			SetupLogger();
		}

		private void OnEnable()
		{
			ActionDebugger.agents.Add(this);
			ActionDebuggerManager.Instance.Register(this);

			SetupLogger();
		}

		private void OnDisable()
		{
			ActionDebugger.agents.Remove(this);
			ActionDebuggerManager.Instance.Unregister(this);

			SetupLogger();
		}

		//////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Deprecated; Positions of the windows are determined by their order in the 
		/// ActionDebugger manager.
		/// </summary>
		public Rect GetRectByID(int id)
		{
			// Windows are 350 wide and laid side by side along the top of the screen, so id 2
			// gives a rect starting at x = 700.
			return new Rect(350 * id, 0, 350, 300);
		}

		private Rect GetRectByIndex()
		{
			// The slot comes from the behavior's position in logList. IndexOf gives -1 when the
			// behavior is absent, which places the area at x = -350, left of the screen.
			return new Rect(350 * logList.IndexOf(entity.behavior), 0, 350, 300);
		}

		//////////////////////////////////////////////////////////////////////////////

		public void DrawWindowContents(int windowID)
		{
			// Draw toggle buttons and such
			GUILayout.BeginHorizontal(GUI.skin.box);

			GUILayout.BeginVertical();

			// The label names the state that a click switches to: it reads "Logs On" while logging
			// is off.
			if (GUILayout.Button(string.Format("Logs {0}", (addToLogger ? "Off" : "On"))))
			{
				addToLogger = !addToLogger;

				SetupLogger();
			}

			if (ai != null)
			{
				// The label and the click both read IsEnabled on the same frame, so each click
				// flips the renderer between enabled and force-disabled.
				if (GUILayout.Button(ai.Entity.losDependentRenderer.IsEnabled ? "Always Show" : "LOS Renderer"))
				{
					if (ai.Entity.losDependentRenderer.IsEnabled)
					{
						ai.Entity.losDependentRenderer.ForceDisable();
					}
					else
					{
						ai.Entity.losDependentRenderer.Enable();
					}
				}
			}

			GUILayout.EndVertical();
			GUILayout.Space(10);

			GUILayout.BeginVertical();

			// GUILayout.Toggle returns the possibly changed state each frame, so assigning it back
			// writes the flag straight onto the health and weapon modules.
			Entity.healthMod.Invulnerable = GUILayout.Toggle(Entity.healthMod.Invulnerable, "Invulnerable", GUI.skin.button);
			Entity.weaponMod.InfiniteAmmo = GUILayout.Toggle(Entity.weaponMod.InfiniteAmmo, "Infinite Ammo", GUI.skin.button);

			GUILayout.EndVertical();
			GUILayout.Space(10);

			if (GUILayout.Button("Hide"))
			{
				// This only takes the panel out of the manager's list; the component stays
				// enabled.
				ActionDebuggerManager.Instance.Unregister(this);
			}

			GUILayout.EndHorizontal();

			// Draw the actual content

			GUILayout.Label(entity.RichTextName);

			// The scroll offset is kept in a field so it survives between GUI calls. The 330 width
			// keeps the view inside the 350-wide area.
			scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.MaxWidth(330.0F));
			GUILayout.Label("Move State: " + entity.agent.MoveState.ToString());
			GUILayout.Label("Orientation Mode: " + entity.agent.OrientMode);
			GUILayout.Label("Current Node: " + entity.agent.CurrentNode.position.ToString() + " | Area: " + entity.agent.CurrentNode.Area);

			if (crew != null && crew.CurrentCommandAction != null)
			{
				GUILayout.Label("Current Action: " + crew.CurrentCommandAction.ToString());
				GUILayout.Label("Child Actions: ");

				// Enumerating an action yields only the actions linked after it, so this lists
				// what will follow the current action, not the action itself.
				foreach (CommandAction action in crew.CurrentCommandAction)
				{
					GUILayout.Label("           " + action.RichTextName);
				}
			}
			else if (ai != null)
			{
				GUILayout.Label("Current Action: " + ai.CurrentAction.ToString() + " [" + ai.CurrentAction.Node?.NodeID + "]");
				GUILayout.Label("Exit Conditions: ");

				BehaviorExitCondition[] exitConditions = ai.CurrentAction.GetExitConditions();
				for (int i = 0; i < exitConditions.Length; ++i)
				{
					GUILayout.Label(exitConditions[i].ToString());
				}

				if (ai.Entity.behaviorModifier != null)
				{
					BehaviorModifier[] modifiers = ai.Entity.behaviorModifier.Modifiers;
					// The heading appears only when at least one modifier exists.
					if (modifiers.Length > 0)
					{
						GUILayout.Label("Modifiers: ");
						for (int i = 0; i < modifiers.Length; ++i)
						{
							GUILayout.Label(modifiers[i].ToString());
						}
					}
				}
			}

			GUILayout.EndScrollView();
		}

		public void DrawGUI()
		{
			if (entity == null) return;

			GUILayout.BeginArea(GetRectByIndex(), GUI.skin.box);
			// The window id argument is not read by DrawWindowContents, so -1 is passed.
			DrawWindowContents(-1);
			GUILayout.EndArea();
		}

		//////////////////////////////////////////////////////////////////////////////

		private void OnDrawGizmos()
		{
			if (!Application.isPlaying)
			{
				return;
			}

			// Gizmos are drawn only in play mode, for an enabled panel whose behavior IsTracked
			// reports as tracked.
			if (entity == null || !enabled || !IsTracked(entity.behavior))
			{
				return;
			}

			if (entity.behavior.CurrentCommandAction != null)
			{
				entity.behavior.CurrentCommandAction.DrawGizmos();
			}
		}

		//////////////////////////////////////////////////////////////////////////////

		public static void AddToLogger(BasicBehaviors behavior)
		{
			if (behavior != null && !logList.Contains(behavior))
			{
				logList.Add(behavior);
			}
		}

		public static void RemoveFromLogger(BasicBehaviors behavior)
		{
			logList.Remove(behavior);
		}

		public static bool IsTracked(BasicBehaviors behavior)
		{
			return logList.Contains(behavior);
		}

		public static string GetCommandActionRichTextName(CommandAction action)
		{
			// Both the manager and the specific token must exist, otherwise the plain type name is
			// used. The crew, AI and exit-condition helpers below follow the same pattern.
			if (ActionDebuggerManager.Instance != null && ActionDebuggerManager.Instance.crewActionStyleToken != null)
			{
				return ActionDebuggerManager.Instance.crewActionStyleToken.GetString(action.ToString());
			}

			return action.ToString();
		}

		public static string GetAIBehaviorActionRichTextName(BehaviorAction action)
		{
			if (ActionDebuggerManager.Instance != null && ActionDebuggerManager.Instance.aiActionStyleToken != null)
			{
				return ActionDebuggerManager.Instance.aiActionStyleToken.GetString(action.ToString());
			}

			return action.ToString();
		}

		public static string GetExitConditionRichTextName(BehaviorExitCondition exitCondition)
		{
			if (ActionDebuggerManager.Instance != null && ActionDebuggerManager.Instance.exitConditionStyleToken != null)
			{
				return ActionDebuggerManager.Instance.exitConditionStyleToken.GetString(exitCondition.ToString());
			}

			return exitCondition.ToString();
		}


		public static bool Log(BasicBehaviors behavior, UnityEngine.Object context, string msg, params object[] parameters)
		{
			if (!logList.Contains(behavior))
			{
				return false;
			}

			UnityEngine.Debug.Log(string.Format("[" + Time.frameCount + "] " + msg, parameters), context);
			return true;
		}

		public static bool LogError(BasicBehaviors behavior, UnityEngine.Object context, string msg, params object[] parameters)
		{
			// Writes only for behaviors present in logList. The frame-count prefix is joined to
			// msg before formatting, so msg's placeholders still line up with parameters.
			if (!logList.Contains(behavior))
			{
				return false;
			}

			UnityEngine.Debug.LogError(string.Format("[" + Time.frameCount + "] " + msg, parameters), context);
			return true;
		}

		public static bool LogWarning(BasicBehaviors behavior, UnityEngine.Object context, string msg, params object[] parameters)
		{
			if (!logList.Contains(behavior))
			{
				return false;
			}

			UnityEngine.Debug.LogWarning(string.Format("[" + Time.frameCount + "] " + msg, parameters), context);
			return true;
		}
	}
}
