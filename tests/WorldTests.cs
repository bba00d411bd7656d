/*
 * Exercises the generated level's world systems: doors and their effect on pathfinding, notes,
 * chests and switches, the crew ship's departure, spawn markers and their probability rolls,
 * damage and proximity zones, map progress, fog, occlusion, line of sight, tutorials, sounds and
 * visual helpers. Begin and GoTo walk the first member about with right clicks, and PathExists
 * asks the A* graph whether one point can reach another. Token, Marker and Prefab build spawn data
 * in code; a marker made before the level finishes loading, or before LevelGenerator.Initialized
 * is called, spawns with it. Amount records what a randomiser handed it, so a test can read the
 * rolled value.
 */
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using RENNOTIA.GFX.Utils;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Environment.FX;
using RENNOTIA.Nullpoint.Environment.Spawning;
using RENNOTIA.Nullpoint.Hearing;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.UI;
using Start;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Tests
{
	// A randomiser's target: keeps the value it was given.
	public class Amount : MonoBehaviour, IRandomizable<int>, IRandomizable<float>
	{
		/// <summary>
		/// -1 lies outside every range the tests check, so a spawned object that was never
		/// randomised fails its assertion.
		/// </summary>
		public float value = -1f;
		/// <summary>
		/// An int roll is kept as a float, so a test can check both its range and that it is whole,
		/// as 2..4 and equal to its truncation.
		/// </summary>
		public void Randomize(int v) => value = v;
		public void Randomize(float v) => value = v;
	}

	public class WorldTests
	{
		// Begin and confirm the first survivor's name: the crew member stands selected at the spawn point.
		static CompoundEntity Begin()
		{
			Play.Boot("wait 100", "click Begin");
			Assert.True(Play.Until(() => Play.Find<NewSurvivorGUIController>() != null));
			// Confirm keeps the name the field already holds, which GoTo later clicks as the
			// portrait's label.
			Play.Run("click Confirm", "point -7 -7");
			return CrewManager.current.initialCrewMember;
		}

		// Walks the crew member there and brings the camera after it (a click on its selected portrait).
		static void GoTo(CompoundEntity crew, float x, float z)
		{
			Play.Run($"rclick {x} {z}");
			// Arrival means within 1.5 m on the ground plane; 900 frames is the limit for the
			// walk.
			Assert.True(Play.Until(() => Near(crew, x, z), 900));
			Play.Run("click " + crew.stats.Name, "wait 40");
		}

		static bool Near(Component c, float x, float z, float within = 1.5f) => Near(c.transform.position, x, z, within);
		/// <summary>
		/// Only x and z count, so height is ignored. Example: a point at (1, 5, 1) against x 0, z 0
		/// is about 1.41 away, inside the default 1.5.
		/// </summary>
		static bool Near(Vector3 p, float x, float z, float within) => Vector2.Distance(new Vector2(p.x, p.z), new Vector2(x, z)) <= within;

		static bool Logged(string text) => Play.Log.Any(l => l.Contains(text));

		// Whether a path reaches the point (one that cannot ends as near it as the start reaches).
		static bool PathExists(Vector3 from, Vector3 to)
		{
			ABPath p = ABPath.Construct(from, to);
			AstarPath.StartPath(p);
			// The A* search runs over frames; five frames are allowed for it to return.
			Assert.True(Play.Until(() => p.GetState() == PathState.Returned, 5));
			// A path that cannot reach its goal still returns, ending at the nearest reachable
			// point, so its last waypoint must lie within 0.5 m of the target for the path to
			// count.
			return !p.error && Near(p.vectorPath[p.vectorPath.Count - 1], to.x, to.z, 0.5f);
		}

		/// <summary>
		/// First object with that exact name; First throws when none matches, which fails the test.
		/// </summary>
		static T Named<T>(string name) where T : Component => Object.FindObjectsOfType<T>().First(c => c.name == name);

		[Fact]
		public void ClickingTheDoorOpensItAndItsWayThenClosesBoth()
		{
			CompoundEntity crew = Begin();
			DoorIEO door = Play.Find<DoorIEO>();
			// The two points lie on either side of the door clicked at x 24.5, so a path between
			// them shows whether the door blocks the graph.
			Vector3 hall = new Vector3(20f, 0f, 0f), deep = new Vector3(30f, 0f, 0f);
			Assert.Equal(DoorIEO.DoorState.CLOSED, door.State);
			Assert.False(PathExists(hall, deep));

			GoTo(crew, 16f, 0f);
			// A left click on the door makes the member walk to its interact position; the door
			// passes through INTERACT, with the member in range, before it turns OPEN.
			Play.Run("click 24.5 1");
			Assert.IsType<MoveToInteractPositionAction>(crew.behavior.CurrentCommandAction);
			Assert.True(Play.Until(() => door.State == DoorIEO.DoorState.INTERACT, 900));
			Assert.True(door.IsInRange(crew.transform));
			Assert.True(Play.Until(() => door.State == DoorIEO.DoorState.OPEN, 90));
			Assert.True(door.GetComponentInChildren<Animator>().GetBool("Open"));
			Assert.True(Logged("'Door' setting door state to open"));
			Assert.True(PathExists(hall, deep));

			// The pointer moves off the door, then a second click on it closes it, the animator's
			// Open flag clears and the path is blocked again.
			Play.Run("point 20 -4", "click 24.5 1");
			Assert.True(Play.Until(() => door.State == DoorIEO.DoorState.CLOSED, 90));
			Assert.False(door.GetComponentInChildren<Animator>().GetBool("Open"));
			Assert.False(PathExists(hall, deep));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void AnInterruptedDoorInteractionLeavesTheDoorAsItWas()
		{
			CompoundEntity crew = Begin();
			DoorIEO door = Play.Find<DoorIEO>();
			GoTo(crew, 16f, 0f);
			Play.Run("click 24.5 1");
			Assert.True(Play.Until(() => door.State == DoorIEO.DoorState.INTERACT, 900));
			// Moving away during INTERACT cancels the interaction: 90 frames later the door is
			// still closed and the way through still blocked.
			Play.Run("point 16 4", "rclick 16 4", "wait 90");
			Assert.Equal(DoorIEO.DoorState.CLOSED, door.State);
			Assert.False(PathExists(new Vector3(20f, 0f, 0f), new Vector3(30f, 0f, 0f)));
		}

		[Fact]
		public void ReadingANoteShowsItsTextAndAProximityTipShowsWhileCrewIsNear()
		{
			CompoundEntity crew = Begin();
			// A click on the note at -5 5 walks the member there and opens its text.
			Play.Run("click -5 5");
			Assert.True(Play.Until(() => Play.Shows("ui Text 'Crew log'"), 600));
			Assert.True(Play.Shows("The ship waits past the sealed door."));
			// Walking away closes the note; on the way to 4 -4 the tip appears, and it goes again
			// once the member has moved on to 0 3.
			Play.Run("point 4 -4", "rclick 4 -4");
			Assert.True(Play.Until(() => !Play.Shows("'Crew log'"), 300));
			Assert.True(Play.Until(() => Play.Shows("ui Text 'Tip'"), 600));
			Play.Run("rclick 0 3");
			Assert.True(Play.Until(() => !Play.Shows("ui Text 'Tip'"), 600));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ChestsAndSwitchesOnlyLogTheirInteraction()
		{
			CompoundEntity crew = Begin();
			Play.Run("click -5 -5");
			// The chest and the switch only log the interacting member's object name.
			Assert.True(Play.Until(() => Logged("Chest received interaction from " + crew.name), 600));
			Play.Run("point 5 0", "click 5 5");
			Assert.True(Play.Until(() => Logged("Switch received interaction from " + crew.name), 900));
			// After the switch, the member is still held in its InteractAction.
			Assert.IsType<InteractAction>(crew.behavior.CurrentCommandAction);
		}

		[Fact]
		public void TheCrewShipTakesTheCrewInItsZoneAndLeavesTheRest()
		{
			CompoundEntity crew = Begin();
			// The first active CrewMemberIEO belongs to a survivor not yet in the crew;
			// ForceAcquire opens the naming menu for it, and confirming makes a crew of two.
			CompoundEntity left = Object.FindObjectsOfType<CrewMemberIEO>().First(i => i.isActiveAndEnabled).Entity;
			left.crewAcquisition.ForceAcquire();
			Assert.True(Play.Until(() => Play.Find<NewSurvivorGUIController>() != null, 300));
			Play.Run("click Confirm", "wait 2");
			Assert.Equal(2, CrewManager.current.CrewSize);

			CrewShipIEO ship = Play.Find<CrewShipIEO>();
			// Putting the member right at the interact position skips the walk, so the interaction
			// starts at once.
			crew.transform.position = ship.InteractPosition;
			Play.Run("wait 2");
			var behaviour = (CrewAgentBehaviors)crew.behavior;
			behaviour.CommandInteract(ship);
			Assert.True(Play.Until(() => Play.Shows("ui Text 'Crew ship'"), 30));
			// A move order during the ship's countdown cuts it short: the early-out line is
			// logged, and 200 frames later there is no success menu and no ship window.
			behaviour.CommandMove();
			Assert.True(Play.Until(() => Logged("Coroutine early out!"), 30));
			Play.Run("wait 200");
			Assert.Null(Play.Find<SuccessMenuController>());
			Assert.False(Play.Shows("ui Text 'Crew ship'"));

			crew.transform.position = ship.InteractPosition;
			Play.Run("wait 2");
			behaviour.CommandInteract(ship);
			Assert.True(Play.Until(() => Play.Find<SuccessMenuController>() != null, 240));
			// Only the member inside the ship's zone survives; the other is listed by name as a
			// casualty and logged as left behind.
			Assert.Equal(new[] { crew }, LevelDirector.Instance.Survivors);
			Assert.Equal(new[] { left.stats.Name }, LevelDirector.Instance.Casualties);
			Assert.True(Logged(left.name + " is not contained within the safe zone and will be left behind."));
			Assert.Empty(Engine.Exceptions);
		}

		// Markers made before the level initialises spawn with it.
		static SpawnerToken Token(string name, GameObject prefab) => Make.Asset<SpawnerToken>(name).Set("prefab", prefab);

		/// <summary>
		/// Builds a marker on a new object with a kinematic rigidbody, pairing each token with its
		/// probability in the order given.
		/// </summary>
		static T Marker<T>(string name, params (SpawnerToken token, float probability)[] data) where T : SpawnMarker
		{
			GameObject go = new GameObject(name);
			go.AddComponent<Rigidbody>().isKinematic = true;
			T marker = go.AddComponent<T>();
			marker.data = data.Select(d => new SpawnerData { token = d.token, probability = d.probability }).ToList();
			return marker;
		}

		/// <summary>
		/// The object is created inside Engine.AssetScope and init runs there as well, before the
		/// object is returned for use as a prefab.
		/// </summary>
		static GameObject Prefab(string name, System.Action<GameObject> init = null)
		{
			using (Engine.AssetScope())
			{
				GameObject go = new GameObject(name);
				init?.Invoke(go);
				return go;
			}
		}

		[Fact]
		public void MarkersSpawnAtInitialisationAndTheDirectorCountsThem()
		{
			// One frame after boot the level is still loading, so the markers made next spawn with
			// it.
			Play.Boot("wait 1");
			GameObject crate = Prefab("Crate", go =>
			{
				Amount amount = go.AddComponent<Amount>();
				// The crate's randomiser writes an int from 2 to 4 into its Amount.
				go.Add<IntRandomizer>(r => { r.referencedBehavior = amount; r.Set("min", 2).Set("max", 4); });
			});
			SpawnerToken crates = Token("Crates", crate), lurkers = Token("Lurkers", Prefab("Lurker"));
			PickupSpawnMarker pickups = Marker<PickupSpawnMarker>("Crate Marker", (crates, 1f));
			EnemySpawnMarker enemies = Marker<EnemySpawnMarker>("Lurker Marker", (lurkers, 1f));
			Assert.True(Play.Until(() => Play.Find<LevelGenerator>().IsLoaded));
			Play.Run("wait 1");

			float amount = Named<Amount>("Crate(Clone)").value;
			Assert.InRange(amount, 2f, 4f);
			Assert.Equal(amount, (int)amount);
			// The pickup marker is destroyed once it has spawned, while the enemy marker stays in
			// the scene.
			Assert.True(pickups == null);
			Assert.True(enemies != null);
			Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Lurker ("));
			Assert.Contains(crates, LevelDirector.Instance.SpawnTokens);
			// Each token records exactly one generation.
			Assert.Equal(1, crates.timesGenerated);
			Assert.Equal(1, lurkers.timesGenerated);
			Assert.True(LevelDirector.Instance.CurrentActiveEnemies >= 1);
		}

		[Fact]
		public void AMarkerSpawnsTheLeastProbableEntryThatTheRollReaches()
		{
			Play.Boot("wait 1");
			Assert.True(Play.Until(() => Play.Find<LevelGenerator>().IsLoaded));
			SpawnerToken rare = Token("Rare", Prefab("Rare")), likely = Token("Likely", Prefab("Likely")), sure = Token("Sure", Prefab("Sure", go =>
			{
				Amount amount = go.AddComponent<Amount>();
				go.Add<FloatRandomizer>(r => { r.referencedBehavior = amount; r.Set("min", 0.5f).Set("max", 1.5f); });
			}));
			var rolls = new List<float>();
			// Seeds are tried from 1 until the rolls cover three bands: at most 0.2, above 0.2 up
			// to 0.9, and above 0.9. Each seed's first Random.value is recorded, then the seed is
			// set again so the marker draws that same roll.
			for (int seed = 1; rolls.Count(r => r > 0.9f) == 0 || rolls.Count(r => r > 0.2f && r <= 0.9f) == 0 || rolls.Count(r => r <= 0.2f) == 0; seed++)
			{
				Random.InitState(seed);
				rolls.Add(Random.value);
				Random.InitState(seed);
				Marker<PickupSpawnMarker>("Marker " + seed, (rare, 0.2f), (likely, 0.9f), (sure, 0.9f));
				// Initialized spawns the new marker's entry without reloading the level.
				LevelGenerator.Initialized();
				Play.Run("wait 1");
			}
			// A roll of at most 0.2 spawns rare, one above 0.2 up to 0.9 spawns likely, and with
			// likely and sure tied at 0.9 it is likely that is spawned. Example: 0.5 reaches 0.9
			// but not 0.2, so likely; a roll above 0.9 reaches no entry and spawns nothing.
			Assert.Equal(rolls.Count(r => r <= 0.2f), rare.timesGenerated);
			Assert.Equal(rolls.Count(r => r > 0.2f && r <= 0.9f), likely.timesGenerated);
			Assert.Equal(0, sure.timesGenerated);
			Assert.Empty(Object.FindObjectsOfType<PickupSpawnMarker>());

			// Reuses the first seed whose roll was above 0.9: at probability 1 the roll reaches
			// sure, and rare, at 0.2, is not reached.
			Random.InitState(rolls.FindIndex(r => r > 0.9f) + 1);
			Marker<PickupSpawnMarker>("Sure Marker", (sure, 1f), (rare, 0.2f));
			LevelGenerator.Initialized();
			// The spawn happens within Initialized, so the Sure clone and its rolled 0.5..1.5
			// value can be read without a frame passing.
			Assert.InRange(Named<Amount>("Sure(Clone)").value, 0.5f, 1.5f);
		}

		// A trigger on a listed layer counts unless triggers are ignored.
		[Fact]
		public void ATriggerCountsAsOnItsLayerUnlessTriggersAreIgnored()
		{
			Begin();
			var zone = new GameObject("Zone") { layer = Layer.Damageable }.AddComponent<BoxCollider>();
			zone.isTrigger = true;
			Assert.True(Layer.IsColliderOnLayer(zone, new[] { Layer.Damageable }, false));
			// Passing true for ignoring triggers makes the same trigger collider no longer count
			// as on its layer.
			Assert.False(Layer.IsColliderOnLayer(zone, new[] { Layer.Damageable }, true));
		}

		[Fact]
		public void ADamageZoneHurtsOncePerEntryAndTriggersFireForCrew()
		{
			CompoundEntity crew = Begin();
			AudioSource creak = Named<AudioSource>("Creak Zone");
			Play.Run("rclick 0 5");
			// Walking toward 0 5 brings the member into the creak zone, which starts its sound.
			Assert.True(Play.Until(() => creak.isPlaying, 300));
			Play.Run("rclick 16.5 -5");
			// Walking to 16.5 -5 crosses the damage zone, and health starts to drop.
			Assert.True(Play.Until(() => crew.healthMod.CurrentHealth() < crew.healthMod.MaxHealth, 600));
			Play.Run("wait 120");
			// After another 120 frames inside the zone the loss is still exactly 2, a single hit
			// for the single entry.
			Assert.Equal(crew.healthMod.MaxHealth - 2f, crew.healthMod.CurrentHealth());
			Play.Run("rclick 16.5 -1");
			Assert.True(Play.Until(() => Near(crew, 16.5f, -1f, 0.5f), 300));
			Play.Run("rclick 16.5 -5");
			// Stepping out to 16.5 -1 and back in costs 2 more, 4 in all.
			Assert.True(Play.Until(() => crew.healthMod.CurrentHealth() == crew.healthMod.MaxHealth - 4f, 300));

			Play.Run("rclick 12.5 4");
			Assert.True(Play.Until(() => Play.Find<AutoDestruct>() != null, 300));
			// The sparks appear at 12.5 4, two metres above the floor.
			Assert.Equal(new Vector3(12.5f, 2f, 4f), Play.Find<AutoDestruct>().transform.position);

			Assert.Equal("Default", Start.World.Mixer.currentSnapshot.name);
			Play.Run("click " + crew.stats.Name);
			// Once the camera is brought to the member by the portrait click, the mixer's snapshot
			// changes from Default to Hall Echo.
			Assert.True(Play.Until(() => Start.World.Mixer.currentSnapshot.name == "Hall Echo", 120));

			AudioSource drip = Named<AudioSource>("Dripping");
			Assert.True(Play.Until(() => drip.isPlaying, 400));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ProximityTriggersMakeTheirColliderATriggerAndWaitForCrew()
		{
			CompoundEntity crew = Begin();
			// A sound zone whose collider is not set as a trigger, on the way to the sparks.
			GameObject hum = Make.Go("Hum Zone", null, Layer.IgnoreRaycast);
			hum.transform.position = new Vector3(5.5f, 1f, 0f);
			hum.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 3f);
			hum.Add<AudioSource>(a => { a.clip = Make.Clip("Hum", 2f); a.playOnAwake = false; });
			hum.AddComponent<SoundProximityTrigger>();
			// A one-shot sparks zone that a crate enters before any crew member.
			FXProximityTrigger sparks = Named<FXProximityTrigger>("Sparks Zone").Set("oneShot", true);
			GameObject crate = Make.Go("Crate", null, Layer.IgnoreRaycast);
			crate.AddComponent<Rigidbody>().isKinematic = true;
			crate.AddComponent<BoxCollider>();
			crate.transform.position = sparks.transform.position;
			// On the way to 12.5 4 the member passes the hum zone, which starts playing although
			// its box was not set as a trigger. The sparks still fire for the member although the
			// crate entered first, and the one-shot zone is then deactivated.
			Play.Run("wait 2", "rclick 12.5 4");
			Assert.True(Play.Until(() => hum.GetComponent<AudioSource>().isPlaying, 300));
			Assert.True(Play.Until(() => Play.Find<AutoDestruct>() != null, 300));
			Assert.False(sparks.gameObject.activeSelf);
		}

		[Fact]
		public void WalkingIntoDeeperRoomsLogsMapProgress()
		{
			CompoundEntity crew = Begin();
			// Progress starts at 0 and reaches 0.5 at 12 0; after walking back to the start it
			// stays 0.5, so it keeps the furthest room reached.
			Assert.Equal(0f, LevelDirector.Instance.CurrentMapProgress);
			Play.Run("rclick 12 0");
			Assert.True(Play.Until(() => LevelDirector.Instance.CurrentMapProgress == 0.5f, 600));
			Play.Run("rclick 0 0");
			Assert.True(Play.Until(() => Near(crew, 0f, 0f), 600));
			Assert.Equal(0.5f, LevelDirector.Instance.CurrentMapProgress);
			// The director's on-screen label prints the same value as a percentage.
			Assert.True(Play.Shows("gui Label 'Current Map Progress: 50%'"));
		}

		[Fact]
		public void FogFollowsTheCrewAndTheColumnFadesWhenItHidesThem()
		{
			CompoundEntity crew = Begin();
			FogOfWarManager fog = FogOfWarManager.Instance;
			// Each fog camera renders into the manager's matching buffer, and the live camera
			// clears to a solid colour.
			Assert.Same(fog.Buffer, fog.fowCamera.targetTexture);
			Assert.Same(fog.LiveBuffer, fog.fowLiveCamera.targetTexture);
			Assert.Equal(CameraClearFlags.SolidColor, fog.fowLiveCamera.clearFlags);

			GoTo(crew, 16f, 0f);
			Play.Run("click 24.5 1");
			Assert.True(Play.Until(() => Play.Find<DoorIEO>().State == DoorIEO.DoorState.INTERACT, 900));
			FogOfWarAgentMarker marker = Object.FindObjectsOfType<FogOfWarAgentMarker>().First(m => m.target == crew.transform);
			// The member's fog marker follows them to within a centimetre.
			Assert.True(Near(marker, crew.transform.position.x, crew.transform.position.z, 0.01f));
			FogOfWarEffect effect = Camera.main.GetComponent<FogOfWarEffect>();
			// blendMaterial is private and is read by reflection, to check that the effect's
			// render texture is both the _BlendTex it blends with and the active render texture.
			Material blend = (Material)typeof(FogOfWarEffect).GetField("blendMaterial", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(effect);
			Assert.Same(effect.rt, blend.GetTexture("_BlendTex"));
			Assert.Same(effect.rt, RenderTexture.active);

			CrewOccludeeModule occludee = crew.GetComponentInChildren<CrewOccludeeModule>();
			Assert.False(occludee.occluded);
			Play.Run("click " + crew.stats.Name);
			// With the camera brought to the member standing by the door, the column comes between
			// them and it: the member is occluded, the column takes the transparent ZPrime shader
			// and its _Opacity falls below 0.5.
			Assert.True(Play.Until(() => occludee.occluded, 120));
			CrewOccluder column = Play.Find<CrewOccluder>();
			Assert.Equal("Legacy Shaders/Transparent/Diffuse_ZPrime", column.Renderer.sharedMaterial.shader.name);
			Assert.True(Play.Until(() => column.Renderer.sharedMaterial.GetFloat("_Opacity") < 0.5f, 120));

			// Out of its shadow the column turns solid again; once it hides the member again, it fades again.
			Vector3 hidden = crew.transform.position;
			Play.Run("rclick 16 4");
			// Out of the column's shadow at 16 4, it goes back to the Standard shader.
			Assert.True(Play.Until(() => column.Renderer.sharedMaterial.shader.name == "Standard", 900));
			// After 60 frames the member walks back to the hidden spot and the fade happens again,
			// so the swap can repeat.
			Play.Run("wait 60", $"rclick {hidden.x} {hidden.z}");
			Assert.True(Play.Until(() => column.Renderer.sharedMaterial.GetFloat("_Opacity") < 0.5f, 600));
		}

		[Fact]
		public void AWallBehindTheCrewDoesNotHideThem()
		{
			CompoundEntity crew = Begin();
			Play.Run("wait 2");
			// Just past the member as the camera sees it (its base below the floor, where the camera's line through the feet goes on).
			Dungeon.Block("Wall Behind", null, Layer.Wall, crew.transform.position + new Vector3(0f, 0f, 1.5f), new Vector3(4f, 6f, 1f));
			Play.Run("wait 2");
			// A wall 1.5 m further along z, behind the member as the camera sees them, must not
			// mark them occluded.
			Assert.False(crew.GetComponentInChildren<CrewOccludeeModule>().occluded);
		}

		[Fact]
		public void LosDependentRenderersShowOnlyWhileTheCrewSeesTheEntity()
		{
			CompoundEntity crew = Begin();
			GameObject go = new GameObject("Watched");
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.AddComponent<MeshRenderer>();
			PickupSpawnMarker entity = go.AddComponent<PickupSpawnMarker>();
			// The renderer is off as soon as the module is added, comes on when a crew LOS manager
			// acquires the entity and goes off when that manager relinquishes it.
			LOSDependentRendererModule module = go.Add<LOSDependentRendererModule>(m => m.visibilityMask = Visibility.Crew);
			Assert.False(go.GetComponent<MeshRenderer>().enabled);
			entity.AcquiredByLOS(crew.los_Manager);
			Assert.True(go.GetComponent<MeshRenderer>().enabled);
			entity.RelinquishedByLOS(crew.los_Manager);
			Assert.False(go.GetComponent<MeshRenderer>().enabled);
		}

		[Fact]
		public void TutorialsShowOnceTheLevelIsGenerated()
		{
			Play.Boot("wait 2");
			// The tutorial stays hidden until the level has been generated.
			Assert.False(TutorialManager.current.TutorialObjects.activeSelf);
			Assert.True(Play.Until(() => Play.Find<LevelGenerator>().IsLoaded));
			Assert.True(TutorialManager.current.TutorialObjects.activeSelf);
			Assert.True(Play.Shows("ui Text 'Right-click to move."));
			// UI is drawn only under a canvas: without the tutorial's, its label is not.
			Object.Destroy(TutorialManager.current.TutorialObjects.GetComponent<Canvas>());
			Play.Run("wait 1");
			Assert.False(Play.Shows("ui Text 'Right-click to move."));
		}

		[Fact]
		public void MenuButtonsFootstepsAndMovementNoisesSound()
		{
			Play.Boot("wait 100", "click Begin");
			// The Begin click plays the button sound on the Managers object.
			Assert.True(Play.Shows("sound 'Button Click' 'Managers'"));
			Assert.True(Play.Until(() => Play.Find<NewSurvivorGUIController>() != null));
			Play.Run("click Confirm", "point 6 0");
			CompoundEntity crew = CrewManager.current.initialCrewMember;
			var noises = new List<HearableEvent>();
			// Noises are collected from here on, so only those raised by the move are checked.
			HearingManager.instance.RegisterForHearableEvents(noises.Add);
			Play.Run("rclick 6 0");
			Assert.True(Play.Until(() => Play.Shows("sound 'Footstep"), 120));
			Assert.Contains(Play.Screen(), l => l.StartsWith("sound 'Footstep") && l.EndsWith("'" + crew.name + "'"));
			Assert.True(Play.Until(() => Play.Shows("sound 'Breath'"), 60));
			// Moving raises a crew-layer noise of intensity 4 at the member's own transform.
			Assert.Contains(noises, n => n.layer == Hearable.Crew && n.trans == crew.transform && n.intensity == 4f);
		}

		[Fact]
		public void AGuiLoopStartedAfterACrossfadeKeepsPlaying()
		{
			Play.Boot("wait 100");
			GUIAudioManager gui = GUIAudioManager.current;
			// A theme is looped, then crossfaded over 0.5 s to a second, and all loops are
			// stopped; a third loop started with no fade must still be playing 60 frames later.
			gui.LoopSound(Make.Clip("Theme A"), 0f);
			gui.LoopSound(Make.Clip("Theme B"), 0.5f);
			Play.Run("wait 60");
			gui.StopLoops();
			gui.LoopSound(Make.Clip("Theme C"), 0f);
			Play.Run("wait 60");
			Assert.True(Play.Shows("sound 'Theme C' 'Managers'"));
		}

		[Fact]
		public void VisualHelpersKeepTheirValues()
		{
			CompoundEntity crew = Begin();
			Play.Run("rclick 12.5 4");
			Assert.True(Play.Until(() => Play.Find<AutoDestruct>() != null, 300));
			GameObject sparks = Play.Find<AutoDestruct>().gameObject;
			Play.Run("wait 30");
			Assert.InRange(sparks.transform.localScale.x, 1.2f, 1.8f);
			Color tint = sparks.GetComponent<Renderer>().sharedMaterial.GetColor("_TintColor");
			Assert.InRange(tint.g, 0.6f, 0.9f);
			// Forward pointing opposite the camera's forward means the sparks face the camera.
			Assert.True((sparks.transform.forward + Camera.main.transform.forward).magnitude < 0.01f);
			// AutoDestruct removes the sparks within 120 frames.
			Assert.True(Play.Until(() => sparks == null, 120));

			Material hazard = Named<AngleByRotation>("Damage Zone").mat;
			Vector4 direction = hazard.GetVector("_Direction");
			// The hazard's _Direction must be (1, 0, 0, 0), with the component errors summed below
			// 0.001.
			Assert.True(Mathf.Abs(direction.x - 1f) + Mathf.Abs(direction.y) + Mathf.Abs(direction.z) + Mathf.Abs(direction.w) < 0.001f);

			// No tile in the generated level is logged as rotated.
			Assert.False(Logged("Rotated!"));
			Assert.True(Play.Find<RENNOTIA.GFX.Examples.RenderDepth>().enabled);

			// A parallax background keeps its height and follows its target over the ground.
			ParalaxBackground backdrop = new GameObject("Backdrop").AddComponent<ParalaxBackground>();
			backdrop.transform.position = new Vector3(0f, -5f, 0f);
			backdrop.FollowTarget = new GameObject("Target").transform;
			backdrop.FollowTarget.position = new Vector3(3f, 1f, 4f);
			Play.Run("wait 1");
			// With the target at (3, 1, 4) the backdrop moves to x 3 and z 4 but keeps its own
			// height of -5.
			Assert.Equal(new Vector3(3f, -5f, 4f), backdrop.transform.position);
		}

		[Fact]
		public void ARotatedTilesBoxFitsItsStaticCollidersWhereTheyAre()
		{
			Play.Boot("wait 1");
			// A tile turned a quarter away from the origin, its floor off its pivot; its box no longer matches its placement.
			GameObject tile = new GameObject("Turned Tile");
			tile.AddComponent<DunGen.Tile>();
			BoxCollider box = tile.AddComponent<BoxCollider>();
			tile.transform.position = new Vector3(20f, 0f, 10f);
			tile.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			// The floor sits at local (2, 0.5, 0) with size 8 by 1 by 4.
			Dungeon.Block("Floor", tile.transform, Layer.Floor, new Vector3(2f, 0.5f, 0f), new Vector3(8f, 1f, 4f)).isStatic = true;
			tile.AddComponent<TileReflectionProbeManager>();
			// Initialized fits the probe manager's box to the tile's static colliders and logs
			// Rotated! for this turned tile.
			LevelGenerator.Initialized();
			Assert.True(Logged("Rotated!"));
			// The quarter turn maps local +x to world -z: local (2, 0.5, 0) becomes offset (0,
			// 0.5, -2), so the centre is (20, 0.5, 8), and the 8-long side now runs along z,
			// giving size (4, 1, 8).
			Assert.True(Vector3.Distance(new Vector3(20f, 0.5f, 8f), box.bounds.center) < 0.01f);
			Assert.True(Vector3.Distance(new Vector3(4f, 1f, 8f), box.bounds.size) < 0.01f);
		}
	}
}
