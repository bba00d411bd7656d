// The game's one scene, built in code as the saved scene would hold it: the managers, the camera rig, the event system, the ground and the UI.
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.SimpleSelect;
using RENNOTIA.Nullpoint.UI;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Debugging;
using DunGen;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Hearing;
using Pathfinding;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start
{
	public static class MainScene
	{
		public static void Build()
		{
			// Camera rig: a main camera looking down at the dungeon at an angle.
			GameObject rig = Make.Go("Camera Rig");
			GameObject camGo = Make.Go("Main Camera", rig.transform);
			camGo.tag = "MainCamera";
			camGo.transform.position = new Vector3(0f, 18f, -12f);
			camGo.transform.rotation = Quaternion.Euler(55f, 0f, 0f);
			Camera cam = camGo.AddComponent<Camera>();
			cam.farClipPlane = 200f;
			// The pointer's physics ray (the camera's event mask) passes through the crew's sight volumes.
			UnityEngine.Host.HostUI.worldEventMask = ~Layer.GetMask(Layer.IgnoreRaycast, Layer.InternalSystems);
			RtsCamera rts = camGo.AddComponent<RtsCamera>();
			camGo.AddComponent<RtsCameraMouse>();
			camGo.AddComponent<RtsCameraKeys>();
			camGo.AddComponent<AudioListener>();
			// Its debug log tells each time a faded wall group turns solid again.
			camGo.Add<CrewOcclusionManager>(o => { o.raycastMask = Layer.GetMask(Layer.Wall, Layer.WallRendered); o.debug = true; });
			camGo.Add<FogOfWarEffect>(f =>
			{
				f.maskShader = Shader.Find("Hidden/RENNOTIA/ImageFX/BlitLerpMask");
				f.blendShader = Shader.Find("Hidden/RENNOTIA/ImageFX/BlitBlend");
				f.blendColor = Color.black;
			});

			// Managers.
			GameObject managers = Make.Go("Managers");
			PauseManager pause = managers.AddComponent<PauseManager>();
			managers.AddComponent<GUIAudioManager>().Set("guiSources", new[] { managers.AddComponent<AudioSource>(), managers.AddComponent<AudioSource>() });
			managers.AddComponent<SnapshotZoneManager>();
			managers.AddComponent<HearingManager>();

			GameObject generatorGo = Make.Go("Level Generator");
			AstarPath astar = generatorGo.AddComponent<AstarPath>();
			RuntimeDungeon dungeon = generatorGo.AddComponent<RuntimeDungeon>();
			dungeon.Generator.TilePrefabs = Dungeon.Tiles();
			LevelGenerator generator = generatorGo.AddComponent<LevelGenerator>();
			generator.AStar = astar;
			generator.Generator = dungeon;
			generator.AltCameraRig = rts;

			GameObject crewGo = Make.Go("Crew Manager");
			Transform spawn = Make.Go("Initial Crew Spawn", crewGo.transform, new Vector3(0f, 0f, 0f)).transform;
			CrewManager crew = crewGo.AddComponent<CrewManager>();
			crew.Crew_Template_Prefab = Crew.Prefab();
			crew.InitialCrewSpawnLocation = spawn;
			Crew.FillLibraries(crew);

			UI.Build(out MenuGUIManager menus, out GUIPortraitManager portraits, out UseOnIcon useOnIcon);

			GameObject inputGo = Make.Go("Crew Input Controller");
			CrewInputController input = inputGo.AddComponent<CrewInputController>();
			input.MovementMask = Layer.GetMask(Layer.Floor);
			input.EntityMask = Layer.GetMask(Layer.Entity, Layer.Pickup);
			input.DefaultFormation = Formation();
			input.useOnIcon = useOnIcon;
			GameObject cursorGo = Make.Go("Cursor Manager", inputGo.transform);
			cursorGo.Add<CursorManager>(c =>
			{
				c.Cursor_Default = Make.Texture("Cursor Default");
				c.Cursor_Attack = Make.Texture("Cursor Attack");
				c.Cursor_Interact = Make.Texture("Cursor Interact");
				c.Cursor_Pickup = Make.Texture("Cursor Pickup");
				c.Cursor_Unavailable = Make.Texture("Cursor Unavailable");
				c.EntityMask = Layer.GetMask(Layer.Entity, Layer.Pickup);
			});

			GameObject selection = Make.Go("Selection Starter");
			selection.Add<SelectionStarter>(s =>
			{
				s.emptyClickClears = true;
				s.selectionPrefab = SelectionMarker();
				s.layerMask = Layer.GetMask(Layer.Entity);
			});

			GameObject events = Make.Go("EventSystem");
			events.AddComponent<NullpointInputModule>()
				.Set("_multiSelectModifiers", new[] { KeyCode.LeftShift, KeyCode.RightShift })
				.Set("_pauseKeys", new[] { KeyCode.Escape })
				.Set("_lockKeys", new[] { KeyCode.Space })
				.Set("_debuggerKeys", new[] { KeyCode.BackQuote });

			GameObject fow = Make.Go("Fog Of War Manager");
			fow.Add<FogOfWarManager>(f => { f.markerPrefab = FogMarker(); f.radius = 10f; });

			GameObject tutorials = Make.Go("Tutorial Manager");
			GameObject tutorialObjects = Make.Go("Tutorials", tutorials.transform);
			tutorials.AddComponent<TutorialManager>().TutorialObjects = tutorialObjects;
			World.Scene(camGo, tutorialObjects.transform);

			// The debug panels, hidden until the debugger key; the style tokens colour action names. The level director shows its debug info.
			Make.Go("Action Debugger Manager").Add<ActionDebuggerManager>(d =>
			{
				d.crewActionStyleToken = DebugStyle("Crew Action", new Color(0.4f, 0.8f, 1f, 1f));
				d.aiActionStyleToken = DebugStyle("AI Action", new Color(1f, 0.6f, 0.2f, 1f));
				d.exitConditionStyleToken = DebugStyle("Exit Condition", new Color(1f, 0.4f, 0.4f, 1f));
				d.enabled = false;
			});
			Make.Go("Level Director").Add<LevelDirector>(l => l.debugInfo = true);

			// The kill plane lies below the floor: what falls off the level dies, and a click on it is a click on nothing.
			GameObject killPlane = Make.Go("Kill Plane", null, Layer.KillPlane);
			killPlane.transform.position = new Vector3(0f, -20f, 0f);
			killPlane.Add<BoxCollider>(b => { b.size = new Vector3(1000f, 1f, 1000f); b.isTrigger = true; });
			killPlane.AddComponent<KillPlane>();
			killPlane.AddComponent<MoveInputHandler>();

			GameObject manager = Make.Go("Game Manager");
			manager.Add<GameManager>(g =>
			{
				g.PauseManager = pause;
				g.MenuManager = menus;
				g.PortraitManager = portraits;
				g.Generator = generator;
				g.InputController = input;
				g.MainCam = cam;
				g.RTSCamControls = rts;
				g.BypassStartSequence = false;
			});
		}

		// The marker under a selected crew member.
		static GameObject SelectionMarker()
		{
			using (UnityEngine.Host.Engine.AssetScope())
			{
				GameObject go = Make.Go("Selection Marker");
				go.AddComponent<MeshRenderer>();
				return go;
			}
		}

		static DebugStyleToken DebugStyle(string name, Color color)
		{
			DebugStyleToken token = Make.Asset<DebugStyleToken>(name);
			token.bold = token.tint = true;
			token.color = color;
			return token;
		}

		static GameObject FogMarker()
		{
			using (UnityEngine.Host.Engine.AssetScope())
			{
				GameObject go = Make.Go("Fog Of War Marker");
				Make.Go("Reveal", go.transform, Layer.FogOfWar).AddComponent<MeshRenderer>();
				go.AddComponent<FogOfWarAgentMarker>();
				return go;
			}
		}

		static FormationMold Formation()
		{
			using (UnityEngine.Host.Engine.AssetScope())
			{
				GameObject go = Make.Go("Default Formation");
				var nodes = new List<Transform>();
				Vector3[] offsets = { Vector3.zero, new Vector3(-1.5f, 0f, -1.5f), new Vector3(1.5f, 0f, -1.5f), new Vector3(-3f, 0f, -3f), new Vector3(3f, 0f, -3f) };
				for (int i = 0; i < offsets.Length; i++)
					nodes.Add(Make.Go("Node " + i, go.transform, offsets[i]).transform);
				FormationMold mold = go.AddComponent<FormationMold>();
				mold.FormationNodes = nodes;
				return mold;
			}
		}
	}
}
