/*
 * Scene-level controller that publishes itself as GameManager.current, sets the frame-rate target,
 * and caches the mouse and key components of the RTS camera so it can lock and unlock camera
 * movement. The camera starts locked in Awake; unlocking happens through UnlockCamera, which
 * CrewManager calls when the first crew member is selected. When the level is generated, it either
 * opens the start screen or, with BypassStartSequence set, instantly acquires the crew member that
 * CrewManager spawned. It also keeps a static key-to-debuggers table so that one key press toggles
 * every debugger registered under that key.
 */
using System.Collections.Generic;
using UnityEngine;

using RENNOTIA.Nullpoint.Debugging;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.UI;

namespace RENNOTIA.Nullpoint.Core
{
	public class GameManager : MonoBehaviour
	{
		// Statics.
		
		private static Dictionary<KeyCode, List<IDebugger>> _debuggers;
		
		// Methods.
		
		// Unity Methods.
	
		private void Awake()
		{
			// Set first, so other code can reach this instance through GameManager.current from
			// here on.
			current = this;

			Application.targetFrameRate = TargetFrameRate;
			
			if (RTSCamControls != null)
			{
				// Store the RTS-Cam's controls for easier validation.
				mouseCamControls = RTSCamControls.GetComponent<RtsCameraMouse>();
				// Either component may be missing; both stay null in that case, and the lock
				// methods check for null.
				keyCamControls = RTSCamControls.GetComponent<RtsCameraKeys>();
			}

			// Lock the camera movement controls.
			LockCamera();
		}
		
		// Public Methods.

		public void OnLevelGenerateComplete()
		{
			// Initialize the start screen UI.
			if (!current.BypassStartSequence)
			{
				MenuGUIManager.current.InitializeStartScreen();
			}
			else
			{
				// This relies on CrewManager.SpawnStartingCrew having run already, since that is
				// what fills initialCrewMember.
				CompoundEntity entity = CrewManager.current.initialCrewMember;
				
				// Skip the huddle to stand animation.
				entity.animationMod.AgentAnimator.SetBool("SkipHuddleToStand", true);
				
				// Acquire the initial crew member.
				entity.crewAcquisition.ForceAcquire();
			}
		}
		
		public void Reset()
		{
			// Reloads the currently loaded scene by name through the loading manager.
			LoadingManager.current.RequestLoad(Application.loadedLevelName);
		}
		
		public void LockCamera()
		{
			if (mouseCamControls != null)
			{
				mouseCamControls.enabled = false;
			}
			
			if (keyCamControls != null)
			{
				keyCamControls.enabled = false;
			}
		}
		
		public void UnlockCamera()
		{
			if (mouseCamControls != null)
			{
				mouseCamControls.enabled = true;
			}
			
			if (keyCamControls != null)
			{
				keyCamControls.enabled = true;
			}
		}
		
		public void ToggleCameraLock()
		{
			if (mouseCamControls != null)
			{
				// Only the mouse component decides the toggle: if it is missing nothing happens,
				// even when key controls exist, and the key controls simply follow the mouse
				// controls' state.
				bool isActive = mouseCamControls.isActiveAndEnabled;

				if (!isActive)
				{
					UnlockCamera();
				}
				else
				{
					LockCamera();
				}
			}
		}
		
		public void ToggleDebugger(KeyCode[] debuggerKeys)
		{
			for (int i = 0; i < debuggerKeys.Length; ++i)
			{
				// Input.GetKeyDown is true only in the frame the key went down, so a call acts on
				// a key only during that frame; keys with no registered debugger are skipped.
				if (_debuggers != null && _debuggers.ContainsKey(debuggerKeys[i]) && Input.GetKeyDown(debuggerKeys[i]))
				{
					for (int j = 0; j < _debuggers[debuggerKeys[i]].Count; ++j)
					{
						_debuggers[debuggerKeys[i]][j].ToggleVisibility();
					}
				}
			}
		}
		
		// Static Methods.

		public static void RegisterDebugger(KeyCode keycode, IDebugger debugger)
		{
			// The table is created lazily, and because it is static, every GameManager shares it.
			if (_debuggers == null)
			{
				_debuggers = new Dictionary<KeyCode, List<IDebugger>>();
			}
			
			if (!_debuggers.ContainsKey(keycode))
			{
				List<IDebugger> output = new List<IDebugger>();

				output.Add(debugger);
				
				_debuggers.Add(keycode, output);
			}
			else
			{
				// A key can carry several debuggers; registering the same debugger twice under one
				// key adds it twice, so it is toggled twice per press.
				_debuggers[keycode].Add(debugger);
			}
		}

		// Properties.

		// Controllers.
		
		public static GameManager current;

		// Managers.

		public GUIPortraitManager PortraitManager;
		/// <summary>
		/// Level generator reference held for other code; nothing in this class reads it.
		/// </summary>
		public LevelGenerator Generator;
		
		// Cameras.
		
		public Camera MainCam;
		
		// Input Controllers.
		
		public CrewInputController InputController;

		// Menus.
		
		public MenuGUIManager MenuManager;
		public PauseManager PauseManager;
		
		// Cam Controls.
		
		public StrategyCam CamControls;
		/// <summary>
		/// Source of the cached mouse and key controls; Awake only reads it when it is assigned.
		/// </summary>
		public RtsCamera RTSCamControls;
		private RtsCameraMouse mouseCamControls;
		private RtsCameraKeys keyCamControls;

		/// <summary>
		/// Applied only in Awake, so changing it afterwards has no effect until the next Awake.
		/// </summary>
		public int TargetFrameRate = 60;
		
		[Header("Configuration Options:")]
		public bool BypassStartSequence = true;
	}
}
