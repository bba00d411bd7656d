// The crew member prefab, its animator controller, the survivor interactable and the crew libraries (names, portraits, textures, gear, perks and quirks), in their plainest working form.
using System.Collections.Generic;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.SimpleSelect;
using DunGen;
using UnityEngine;
using UnityEngine.Host;

namespace Start
{
	/// <summary>
	/// Builds the crew member prefab and fills a CrewManager's libraries with a few placeholder
	/// names, sprites, textures and qualities.
	/// </summary>
	public static class Crew
	{
		public static GameObject Prefab()
		{
			// Controller, SurvivorInteractable and UI.OverheadGUI are all called inside this
			// scope, so what they build is made within it too.
			using (Engine.AssetScope())
			{
				GameObject go = Make.Go("Crew Member");
				// Center 0.9 with height 1.8 puts the capsule's bottom at the root's origin and
				// its top at 1.8; the hitbox below uses the same capsule as a trigger.
				go.Add<CharacterController>(c => { c.center = new Vector3(0f, 0.9f, 0f); c.radius = 0.4f; c.height = 1.8f; });
				// The sound and footstep listeners further down share this one source, which they
				// find with GetComponent.
				go.Add<AudioSource>(a => a.playOnAwake = false);
				// AnimationModule is handed this same Animator further down.
				Animator animator = go.Add<Animator>(a => a.runtimeAnimatorController = Controller());

				Transform body = Make.Go("Body", go.transform).transform;
				// Both bodies are always built; StatsModule gets each one as its only body mesh
				// and no skin meshes.
				SkinnedMeshRenderer male = BodyMesh("Male Body", body), female = BodyMesh("Female Body", body);
				// Head and chest sit under Body, the stats' ScaledMesh, so scaling Body moves them
				// too; the attack centre, GUI and weapon mounts sit on the root and keep their
				// heights.
				Transform head = Make.Go("Head", body, new Vector3(0f, 1.7f, 0f)).transform;
				Transform chest = Make.Go("Chest", body, new Vector3(0f, 1.3f, 0f)).transform;
				Transform center = Make.Go("Attack Center", go.transform, new Vector3(0f, 1f, 0f)).transform;
				Transform guiMount = Make.Go("GUI Mount", go.transform, new Vector3(0f, 2.2f, 0f)).transform;
				Transform weaponMount = Make.Go("Weapon Mount", go.transform, new Vector3(0.3f, 1.3f, 0.3f)).transform;

				// The hitbox is on the Damageable layer, which Game.Boot makes pickups ignore;
				// KillPlane finds its HitBoxModule when it enters the plane's trigger.
				GameObject hitbox = Make.Go("HitBox", go.transform, Layer.Damageable);
				hitbox.Add<CapsuleCollider>(c => { c.center = new Vector3(0f, 0.9f, 0f); c.radius = 0.4f; c.height = 1.8f; c.isTrigger = true; });
				hitbox.AddComponent<HitBoxModule>();

				GameObject light = Make.Go("Flash Light", go.transform, new Vector3(0f, 1.5f, 0.3f));
				// FlashLightModule takes this 12 as the full range at Awake, so SetRange(0.5)
				// gives 6, matching the forward sight distance below.
				light.Add<Light>(l => l.range = 12f);
				light.AddComponent<FlashLightModule>();

				// CompoundEntity is added early because ActionDebugger fetches it with
				// GetComponent at the end.
				go.AddComponent<CompoundEntity>();
				go.Add<AnimationModule>(a => a.AgentAnimator = animator);
				go.Add<StatsModule>(s =>
				{
					s.RandomizeOnAwake = true;
					s.ApplySettingsOnAwake = true;
					s.RequireUnique = true;
					s.ScaledMesh = body;
					s.HeadMountPoint = head;
					s.ChestMountPoint = chest;
					s.MaleBodyMeshes = new[] { male };
					s.FemaleBodyMeshes = new[] { female };
					s.MaleSkinMeshes = new SkinnedMeshRenderer[0];
					s.FemaleSkinMeshes = new SkinnedMeshRenderer[0];
				});
				// A hit may start a bleed-out: a twentieth of the health every 3 s, twice as often while moving.
				go.Add<HealthModule>(h => { h.bleedOutInterval = 3f; h.bleedOutPercentage = 0.05f; h.EnableMoveBleed = true; h.MoveBleedMultiplier = 0.5f; });
				// CombatEvalUtils deals poise damage and knockback only when these modules exist
				// on the target.
				go.AddComponent<PoiseModule>();
				go.AddComponent<KnockbackModule>();
				go.Add<RagdollModule>(r => r.AllowDebugKillButton = true);
				go.Add<AttackCenterModule>(a => a.center = center);
				go.Add<SoundEventListener>(s => s.source = go.GetComponent<AudioSource>());
				go.Add<FootstepEventListener>(f => { f.source = go.GetComponent<AudioSource>(); f.FootStepClips = new List<AudioClip> { Make.Clip("Footstep 1", 0.2f), Make.Clip("Footstep 2", 0.2f) }; });
				// The crew's starting weapon: the rifle in the weapon slot, equipped at the weapon mount.
				go.Add<WeaponModule>(w => { w._weaponMountPoint = weaponMount; w.DamageMask = Visibility.AI; });
				go.AddComponent<InventoryModule>().Set("_initialItems", new RENNOTIA.Nullpoint.Items.Item[] { Weapons.Rifle });
				// An inventory item dragged onto the body is traded to this member.
				go.AddComponent<RENNOTIA.Nullpoint.UI.CrewDropHandler>();
				go.AddComponent<WorryModule>();
				go.AddComponent<Selectable>();
				go.AddComponent<HearingModule>();
				// Noises this member makes are on the Crew hearing layer.
				go.Add<HearableModule>(h => h.Set("hearableLayer", RENNOTIA.Nullpoint.Hearing.Hearable.Crew));
				go.AddComponent<BehaviorModifierModule>();
				go.AddComponent<SanityModule>();
				go.AddComponent<FOWAgentModule>();
				go.AddComponent<DungenCharacter>();
				// Each member carries the survivor interactable built by SurvivorInteractable.
				go.Add<CrewAcquisitionModule>(c => c.CrewMemberIEOPrefab = SurvivorInteractable());
				go.AddComponent<MovableAgent>();
				go.AddComponent<CrewAgentBehaviors>();
				// After the behaviours: a cowering survivor turns its GUI off before the GUI's Start, so its portrait and overhead GUI come when it joins.
				go.Add<GUIModule>(g =>
				{
					g.GUIMountPosition = guiMount;
					g.GUIPrefab = UI.OverheadGUI();
					// Both name and health show only while the member is selected.
					g.DisplayName = g.DisplayHealth = RENNOTIA.Nullpoint.UI.GUIElementDisplayType.WhenSelected;
				});
				go.Add<RENNOTIA.Nullpoint.Actions.ActionDebugger>(d => d.entity = go.GetComponent<CompoundEntity>());

				// The sight sphere is on InternalSystems, which Game.Boot makes the Projectile
				// layer ignore, so rounds pass through it.
				GameObject los = Make.Go("Line Of Sight", go.transform, Layer.InternalSystems);
				// The radius equals the longest sight distance, the 12 m forward reach.
				los.Add<SphereCollider>(c => { c.radius = 12f; c.isTrigger = true; });
				// A kinematic body without gravity gives the trigger a rigidbody for contact
				// events without physics moving it.
				los.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
				// Sees enemies (on the Entity layer) all around up to 6 m and up to 12 m ahead.
				los.Add<CrewLoSManager>(l =>
				{
					l.DetectionMask = Layer.GetMask(Layer.Entity);
					l.visibilityMask = Visibility.AI;
					l.LoS_Radius_Standard = l.LoS_Radius_Deployed = l.LoS_Radius_Interacting = 6f;
					l.LoS_Forward_Standard = l.LoS_Forward_Deployed = l.LoS_Forward_Interacting = 12f;
					l.LoS_Forward_FoV = 90f;
				});
				return go;
			}
		}

		/// <summary>
		/// Each body mesh gets a CrewOccludeeModule and a new Standard material of its own.
		/// </summary>
		static SkinnedMeshRenderer BodyMesh(string name, Transform body)
		{
			GameObject go = Make.Go(name, body);
			go.AddComponent<CrewOccludeeModule>();
			SkinnedMeshRenderer mesh = go.AddComponent<SkinnedMeshRenderer>();
			mesh.sharedMaterial = new Material(Shader.Find("Standard"));
			return mesh;
		}

		/// <summary>
		/// Parameters come first, then the base layer: Huddled true sends Idle to Huddled, false
		/// sends Huddled into the 1.5-length stand-up state, and that state returns to Idle at exit
		/// time 1.
		/// </summary>
		static RuntimeAnimatorController Controller()
		{
			var c = new RuntimeAnimatorController("Crew");
			c.AddParameter("Huddled", AnimatorControllerParameterType.Bool);
			c.AddParameter("SkipHuddleToStand", AnimatorControllerParameterType.Bool);
			foreach (string p in new[] { "Velocity", "Worry", "Bleeding", "KnockbackForce", "AttackAngle" })
				c.AddParameter(p, AnimatorControllerParameterType.Float);
			foreach (string p in new[] { "Interacting", "Knockback", "Reloading" })
				c.AddParameter(p, AnimatorControllerParameterType.Bool);
			foreach (string p in new[] { "Fire", "Flinch" })
				c.AddParameter(p, AnimatorControllerParameterType.Trigger);
			c.AddParameter("State", AnimatorControllerParameterType.Int);
			RuntimeAnimatorController.Layer b = c.AddLayer("Base Layer");
			RuntimeAnimatorController.State idle = b.AddState("Idle", 1f, true);
			RuntimeAnimatorController.State huddled = b.AddState("Huddled", 1f, true);
			RuntimeAnimatorController.State stand = b.AddState(AnimationModule.HUDDLED_TO_STANDING_STATE, 1.5f);
			stand.behaviours.Add(ScriptableObject.CreateInstance<HuddleToStandingBehaviour>());
			idle.AddTransition(huddled).AddCondition(AnimatorConditionMode.If, 0f, "Huddled");
			huddled.AddTransition(stand).AddCondition(AnimatorConditionMode.IfNot, 0f, "Huddled");
			stand.AddTransition(idle).ExitTime(1f);
			// Walking: two steps a cycle, each a footstep and a movement noise, and a breath the sound listener plays.
			RuntimeAnimatorController.State walk = b.AddState("Walk", 0.8f, true);
			// Velocity above 0.1 starts walking and below 0.1 stops; at exactly 0.1 the current
			// state stays.
			idle.AddTransition(walk).AddCondition(AnimatorConditionMode.Greater, 0.1f, "Velocity");
			walk.AddTransition(idle).AddCondition(AnimatorConditionMode.Less, 0.1f, "Velocity");
			foreach (float t in new[] { 0.1f, 0.5f })
			{
				walk.clip.AddEvent(new AnimationEvent { time = t, functionName = "PlayFootStep" });
				walk.clip.AddEvent(new AnimationEvent { time = t, functionName = "AnimEvent_MakeMovementNoise", floatParameter = 4f });
			}
			walk.clip.AddEvent(new AnimationEvent { time = 0.3f, functionName = "PlaySound", objectReferenceParameter = Make.Clip("Breath", 0.3f) });
			Weapons.AddKnockback(b, idle, idle, walk);
			// The rifle's fire clip raises AnimEvent_ExecuteRanged at time 0.1.
			Weapons.AddLayers(c, Weapons.Rifle, 0.5f, new AnimationEvent { time = 0.1f, functionName = "AnimEvent_ExecuteRanged" });
			return c;
		}

		// What a cowering survivor offers to the crew: interacting with it recruits the survivor.
		static GameObject SurvivorInteractable()
		{
			// A loose object on the Entity layer; with a 1 m trigger, a kinematic rigidbody, and a
			// 2 m interaction range taking 2 s.
			GameObject go = Make.Go("Survivor Interactable", null, Layer.Entity);
			go.Add<SphereCollider>(c => { c.radius = 1f; c.isTrigger = true; });
			go.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
			go.Add<AudioSource>(a => a.playOnAwake = false);
			go.Add<CrewMemberIEO>(i => { i.interactionRange = 2f; i.interactionTime = 2f; });
			go.Add<WorldUIModule>(w => w.Cursor = CursorManager.CursorType.Interact);
			return go;
		}

		public static void FillLibraries(CrewManager crew)
		{
			crew.Name_Lib = Make.Asset<CrewNameLibrary>("Names");
			// Eight names for new members to be named from.
			crew.Name_Lib.NameList.AddRange(new[] { "Ada", "Bram", "Cole", "Dana", "Edda", "Finn", "Greta", "Hugo" });
			crew.Portrait_Lib = Make.Asset<CrewPortraitLibrary>("Portraits");
			for (int i = 0; i < 6; i++)
			{
				// Male portraits take the tones in order and female ones in reverse: i = 0 gives
				// male pale and female black, i = 5 male black and female pale, so every tone has
				// one portrait per sex.
				crew.Portrait_Lib.PortraitList_Male.Add(new PortraitObject { sprite = Make.Sprite("Portrait Male " + i), SkinTone = (SkinToneType)i });
				crew.Portrait_Lib.PortraitList_Female.Add(new PortraitObject { sprite = Make.Sprite("Portrait Female " + i), SkinTone = (SkinToneType)(5 - i) });
			}
			crew.Texture_Lib = Make.Asset<CrewTextureLibrary>("Textures");
			crew.Texture_Lib.SuitTextures.Add(Make.Texture("Suit"));
			// Each of the six tone lists gets one texture, all named Skin.
			foreach (List<Texture2D> skins in new[] { crew.Texture_Lib.PaleSkinTextures, crew.Texture_Lib.LightSkinTextures, crew.Texture_Lib.OliveSkinTextures, crew.Texture_Lib.CaramelSkinTextures, crew.Texture_Lib.BrownSkinTextures, crew.Texture_Lib.BlackSkinTextures })
				skins.Add(Make.Texture("Skin"));
			// The gear libraries are left empty.
			crew.HeadGear_Lib = Make.Asset<CrewGearLibrary>("Head Gear");
			crew.ChestGear_Lib = Make.Asset<CrewGearLibrary>("Chest Gear");
			crew.PerksLib = Qualities("Perks", false, "Steady Hands", "Quick Learner", "Tough");
			crew.QuirksLib = Qualities("Quirks", true, "Jumpy", "Clumsy", "Frail");
			// A new member starts with one perk and one quirk.
			crew.StartingPerks = 1;
			crew.StartingQuirks = 1;
		}

		/// <summary>
		/// Quirks pass negative as true, perks as false; each quality's flavor text is its name
		/// plus a period, e.g. "Tough.".
		/// </summary>
		static CrewQualityLibrary Qualities(string name, bool negative, params string[] names)
		{
			CrewQualityLibrary library = Make.Asset<CrewQualityLibrary>(name);
			// The pair type is a non-public nested type, so it is found by reflection;
			// GetNestedType returns null if no such type exists, and Array.CreateInstance then
			// throws.
			System.Type pairType = typeof(CrewQualityLibrary).GetNestedType("CrewQualityLibraryPair", System.Reflection.BindingFlags.NonPublic);
			System.Array pairs = System.Array.CreateInstance(pairType, names.Length);
			for (int i = 0; i < names.Length; i++)
			{
				CrewQuality quality = Make.Asset<CrewQuality>(names[i]).Set("_negative", negative).Set("_displayName", names[i]).Set("_displayFlavor", names[i] + ".");
				// The true argument lets Activator use a non-public constructor; Set returns its
				// target, which lets the calls chain and lets library.Set be returned.
				pairs.SetValue(System.Activator.CreateInstance(pairType, true).Set("_quality", quality), i);
			}
			return library.Set("_qualityWeights", pairs);
		}
	}
}
