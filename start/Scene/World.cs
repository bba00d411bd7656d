// The world's fixtures: doors, notes, chests, switches, the crew ship, zones and triggers; the scene's tutorial and the camera's audio-zone probe.
using System.Collections.Generic;
using RENNOTIA.GFX.Examples;
using RENNOTIA.GFX.Utils;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Environment.FX;
using RENNOTIA.Nullpoint.FX;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using UnityEngine.Audio;

namespace Start
{
	public static class World
	{
		// Tile-local places (a room spans -8..8 on x and z; the Hall's east opening leads to the Deep Room).
		public static readonly Vector3 Door = new Vector3(Dungeon.Size / 2f, 1.5f, 0f);
		public static readonly Vector3 Note = new Vector3(-5f, 0f, 5f), Tip = new Vector3(4f, 0f, -4f), Chest = new Vector3(-5f, 0f, -5f), Switch = new Vector3(5f, 0f, 5f);
		public static readonly Vector3 Column = new Vector3(5f, 1.5f, -2.2f);
		public static readonly Vector3 DamageZone = new Vector3(0f, 0.5f, -5f), Sparks = new Vector3(-4f, 0f, 4f), Creak = new Vector3(0f, 0f, 5f);
		public static readonly Vector3 Ship = new Vector3(4f, 0f, 0f), Drip = new Vector3(-5f, 2f, 5f);

		public static AudioMixer Mixer;

		public static void Place(List<GameObject> tiles)
		{
			Mixer = new AudioMixer("Ambience", "Default", "Hall Echo");
			Transform entrance = tiles[0].transform, hall = tiles[1].transform, deep = tiles[2].transform;

			Interactable<NoteIEO>("Note", entrance, Note, new Vector3(0.6f, 0.2f, 0.4f), n =>
			{
				n.GUIPrefab = NoteGUI("Note GUI", false, 3f);
				n.NoteData = Data("Crew log", "The ship waits past the sealed door. Bring everyone aboard.");
			});
			GameObject tip = Zone("Tip Zone", entrance, Tip, new Vector3(3f, 2f, 3f));
			tip.Add<ProximityGUI>(p =>
			{
				p.GUIPrefab = NoteGUI("Tip GUI", true, 2f);
				p.NoteData = Data("Tip", "Click a door, a note or a chest to use it.");
			});
			Interactable<ChestIEO>("Chest", entrance, Chest, new Vector3(1f, 0.8f, 0.6f), null);
			Interactable<SwitchIEO>("Switch", entrance, Switch, new Vector3(0.3f, 1.2f, 0.2f), null);
			Zone("Creak Zone", entrance, Creak, new Vector3(3f, 2f, 2f)).Add<SoundProximityTrigger>(s => Sound(s.gameObject, "Creak"));
			Acoustics("Entrance Acoustics", entrance, "Default");

			DoorWay(hall);
			Occluder(hall);
			GameObject damage = Zone("Damage Zone", hall, DamageZone, new Vector3(3f, 1f, 3f));
			Material hazard = damage.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			damage.Add<AngleByRotation>(a => { a.mat = hazard; a.angle = 90f; });
			damage.Add<EnvironmentalDamage>(e => { e.aggroMask = Visibility.Crew; e.damagePerCollision = 2f; });
			GameObject sparks = Zone("Sparks Zone", hall, Sparks, new Vector3(2f, 2f, 2f));
			sparks.Add<FXProximityTrigger>(f =>
			{
				f.fxPrefab = SparksFX();
				f.instantiationPoint = Make.Go("Sparks Point", sparks.transform, new Vector3(0f, 1f, 0f)).transform;
			});
			Acoustics("Hall Acoustics", hall, "Hall Echo");

			CrewShip(deep);
			GameObject drip = Make.Go("Dripping", deep, Drip);
			drip.Add<RandomIntervalSoundTrigger>(r => { r.MinWaitTime = 3f; r.MaxWaitTime = 6f; });
			Sound(drip, "Drip");
			Probes(deep.gameObject);
			// A security camera whose feed shows depth.
			Make.Go("Security Camera", deep, new Vector3(-7f, 2.5f, -7f)).Add<Camera>(c =>
			{
				c.depthTextureMode = DepthTextureMode.Depth;
				c.targetTexture = new RenderTexture(64, 64, 0) { name = "Security Feed" };
			}).gameObject.AddComponent<RenderDepth>();
		}

		// Scene objects: the camera's probe for the audio zones and the tutorial.
		public static void Scene(GameObject camera, Transform tutorials)
		{
			camera.layer = Layer.IgnoreRaycast;
			camera.Add<SphereCollider>(s => { s.radius = 0.5f; s.isTrigger = true; });
			camera.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
			tutorials.gameObject.AddComponent<Canvas>();
			UI.Label("Tutorial", tutorials, 640f, 680f, "Right-click to move. Click a door, a note or the ship to use it.");
		}

		// An interactable: a box the pointer hits (layer Entity), its body (a renderer of that size), the IEO's rigidbody and audio source, and the Interact cursor.
		static T Interactable<T>(string name, Transform tile, Vector3 position, Vector3 size, System.Action<T> init) where T : IEO
		{
			GameObject go = Make.Go(name, tile, Layer.Entity);
			go.transform.localPosition = position + new Vector3(0f, size.y / 2f, 0f);
			go.Add<BoxCollider>(b => { b.size = size; b.isTrigger = true; });
			go.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
			go.Add<AudioSource>(a => a.playOnAwake = false);
			Make.Go(name, go.transform).AddComponent<MeshRenderer>().transform.localScale = size;
			T ieo = go.Add<T>(i => { i.interactionRange = 1.5f; i.interactionTime = 1f; });
			init?.Invoke(ieo);
			go.Add<WorldUIModule>(w => w.Cursor = CursorManager.CursorType.Interact);
			return ieo;
		}

		// A trigger volume that clicks pass through.
		static GameObject Zone(string name, Transform tile, Vector3 position, Vector3 size)
		{
			GameObject go = Make.Go(name, tile, Layer.IgnoreRaycast);
			go.transform.localPosition = position + new Vector3(0f, size.y / 2f, 0f);
			go.Add<BoxCollider>(b => { b.size = size; b.isTrigger = true; });
			return go;
		}

		static AudioSource Sound(GameObject go, string clip) => go.Add<AudioSource>(a => { a.clip = Make.Clip(clip, 2f); a.playOnAwake = false; });

		static NoteData Data(string header, string body)
		{
			NoteData data = Make.Asset<NoteData>(header);
			data.HeaderText = header;
			data.BodyText = body;
			return data;
		}

		static NoteGUIController NoteGUI(string name, bool screenSpace, float leash)
		{
			// Its own canvas: world-space where the note carries it, on the screen otherwise.
			GameObject go = UI.Rect(name, null, 640f, 600f, 500f, 120f);
			go.AddComponent<Canvas>();
			NoteGUIController gui = go.AddComponent<NoteGUIController>();
			gui.ScreenSpace = screenSpace;
			gui.LeashRange = leash;
			gui.PanelGroup = UI.Rect("Panel", go.transform, 640f, 600f, 500f, 120f);
			gui.Header = UI.Label("Header", gui.PanelGroup.transform, 640f, 630f, "");
			gui.Body = UI.Label("Body", gui.PanelGroup.transform, 640f, 590f, "");
			gui.AppearSFX = Make.Clip("Note Appear");
			gui.DisappearSFX = Make.Clip("Note Disappear");
			return gui;
		}

		// The door in the Hall's east opening: its collider spans the opening, so its bounds are the graph area it opens and closes.
		static void DoorWay(Transform hall)
		{
			DoorIEO door = Interactable<DoorIEO>("Door", hall, Door - new Vector3(0f, 1.5f, 0f), new Vector3(0.5f, 3f, 4f), d =>
				d.idealInteractionPoint = Make.Go("Door Interact Point", d.transform, new Vector3(-1.5f, -1.5f, 0f)).transform);
			var c = new RuntimeAnimatorController("Door");
			c.AddParameter("Open", AnimatorControllerParameterType.Bool);
			RuntimeAnimatorController.Layer layer = c.AddLayer("Base Layer");
			RuntimeAnimatorController.State closed = layer.AddState("Closed", 1f, true), open = layer.AddState("Open", 1f, true);
			// The closed door blocks sight and fire; opening swings it out of the way.
			closed.clip.SetCurve("", typeof(BoxCollider), "enabled", AnimationCurve.Constant(0f, 1f, 1f));
			open.clip.SetCurve("", typeof(BoxCollider), "enabled", AnimationCurve.Constant(0f, 1f, 0f));
			closed.AddTransition(open).AddCondition(AnimatorConditionMode.If, 0f, "Open");
			open.AddTransition(closed).AddCondition(AnimatorConditionMode.IfNot, 0f, "Open");
			GameObject panel = door.transform.Find("Door").gameObject;
			panel.layer = Layer.Door;
			panel.AddComponent<BoxCollider>();
			Animator animator = panel.Add<Animator>(a => a.runtimeAnimatorController = c);
			door.Set("doorController", door.gameObject.Add<DoorIEOController>(d => d.Set("doorAnimator", animator)));
		}

		// An audio zone tall enough to hold the camera above the room (it looks down from the south).
		static void Acoustics(string name, Transform tile, string snapshot)
		{
			GameObject zone = Zone(name, tile, new Vector3(0f, 0f, -8.5f), new Vector3(Dungeon.Size, 30f, 33f));
			zone.Add<SnapshotZoneTrigger>(s => { s.snapshot = Mixer.FindSnapshot(snapshot); s.TransitionTime = 0.5f; });
		}

		// A column on the camera's side of the door's interact point: it hides the crew there, so it fades.
		static void Occluder(Transform tile)
		{
			GameObject group = Make.Go("Column", tile);
			GameObject column = Dungeon.Block("Column Wall", group.transform, Layer.WallRendered, Column, new Vector3(1.8f, 3f, 1f));
			column.tag = "Unwalkable";
			column.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			group.Add<CrewOcclusionGroup>(g => g.Set("linkedGroups", new CrewOcclusionGroup[0]));
		}

		static GameObject SparksFX()
		{
			GameObject go = Make.Go("Sparks");
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			go.Add<DisplacementEffectMarker>(d =>
			{
				d.tintA = Color.white;
				d.tintB = new Color(1f, 0.5f, 0f, 0f);
				d.targetScale = Vector3.one * 2f;
				d.timer = 2f;
			});
			go.Add<AutoDestruct>(a => a.DeathTime = 2f);
			go.AddComponent<BillboardToCamera>();
			return go;
		}

		// The crew ship: who stands in its boarding zone when the countdown ends leaves; the rest are left behind.
		static void CrewShip(Transform deep)
		{
			CrewShipIEO ship = Interactable<CrewShipIEO>("Crew Ship", deep, Ship, new Vector3(3f, 2f, 3f), s =>
			{
				s.interactionTime = 3f;
				s.GUIPrefab = NoteGUI("Ship GUI", true, 5f);
				s.Data = Data("Crew ship", "Boarding... everyone in the zone leaves with the ship.");
				s.interactPoint = Make.Go("Ship Interact Point", s.transform, new Vector3(-2.5f, -1f, 0f)).transform;
			});
			GameObject zone = Make.Go("Boarding Zone", ship.transform, Layer.IgnoreRaycast);
			zone.Add<BoxCollider>(b => { b.size = new Vector3(7.5f, 2f, 7f); b.isTrigger = true; });
			ship.detectionVolume = zone.AddComponent<DetectionVolume>().Set("aggroMask", Visibility.Crew);
		}

		// The room's reflection probe, fitted by the tile's manager when the level is initialised; the tile's trigger box holds the whole room.
		static void Probes(GameObject tile)
		{
			tile.layer = Layer.IgnoreRaycast;
			tile.Add<BoxCollider>(b => { b.center = new Vector3(0f, 4f, 0f); b.size = new Vector3(Dungeon.Size + 0.5f, 10f, Dungeon.Size + 0.5f); b.isTrigger = true; });
			Make.Go("Reflection Probe", tile.transform, new Vector3(0f, 2f, 0f)).Add<ReflectionProbe>(p => p.size = new Vector3(Dungeon.Size, 4f, Dungeon.Size));
			tile.AddComponent<TileReflectionProbeManager>();
		}
	}
}
