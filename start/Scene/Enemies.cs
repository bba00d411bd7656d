// The enemies: their prefab with its behaviour graph built in code, its animator controller, and the markers that spawn them in the Deep Room.
using System.Collections.Generic;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Behavior.Nodes;
using RENNOTIA.Nullpoint.Environment.Spawning;
using RENNOTIA.Nullpoint.Hearing;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.MecanimBehaviours;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;
using UnityEngine.Host;

namespace Start
{
	/// <summary>
	/// Builds the enemy in code and places it in the dungeon. Place puts a spawn marker in the Deep
	/// Room whose single spawner entry holds a token carrying the prefab from Prefab. Prefab
	/// assembles the body, hitbox, modules, animator from Controller and an AIBehaviors graph from
	/// Graph. The enemy sits on the AI visibility and hearing layers, while its damage, hearing,
	/// sight, rendering and aggro masks all name Crew. Dungeon.Tiles calls Place only after
	/// building the rooms, because Place finds the Deep Room by name.
	/// </summary>
	public static class Enemies
	{
		// Tile-local marker spot at the Deep Room's north wall, facing the Hall, out of sight and earshot of the crew ship's boarding point.
		public static readonly Vector3 Spot = new Vector3(4f, 0f, 6.5f);
		/// <summary>
		/// SightRadius sizes both the sight sphere's collider and the AILoSManager's standard
		/// radius, so one edit keeps the two matched.
		/// </summary>
		public const float SightRadius = 6f, HearingAbility = 2f;

		public static void Place(List<GameObject> tiles)
		{
			SpawnerToken token = Make.Asset<SpawnerToken>("Shambler").Set("prefab", Prefab());
			// tiles.Find returns null when no tile has this name, and .transform would then throw.
			// Dungeon.Tiles always builds a Deep Room. Spot is tile-local, so the marker keeps its
			// place in the room wherever the tile is laid.
			GameObject marker = Make.Go("Enemy Spawn Marker", tiles.Find(t => t.name == "Deep Room").transform, Spot);
			// Euler(0, -90, 0) turns forward (0, 0, 1) into (-1, 0, 0). The marker faces west,
			// toward the Deep Room's only opening, since Room opens it west and not east.
			marker.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
			marker.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
			// The marker has just one entry at probability 1f, so the Shambler token built above
			// is its only choice.
			marker.Add<EnemySpawnMarker>(m => m.data = new List<SpawnerData> { new SpawnerData { token = token, probability = 1f } });
		}

		public static GameObject Prefab()
		{
			using (Engine.AssetScope())
			{
				GameObject go = Make.Go("Shambler", null, Layer.Entity);
				// The capsule spans y 0 to 1.8 (centre 0.9 ± half the height). The hitbox below
				// copies it, so hits cover exactly the space the controller occupies.
				go.Add<CharacterController>(c => { c.center = new Vector3(0f, 0.9f, 0f); c.radius = 0.4f; c.height = 1.8f; });
				AudioSource source = go.Add<AudioSource>(a => a.playOnAwake = false);
				Animator animator = go.Add<Animator>(a => a.runtimeAnimatorController = Controller());
				Make.Go("Body", go.transform).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
				Transform center = Make.Go("Attack Center", go.transform, new Vector3(0f, 1f, 0f)).transform;
				Transform mount = Make.Go("Weapon Mount", go.transform, new Vector3(0f, 1f, 0.6f)).transform;

				// Game.Boot lets Projectile collide with Damageable but makes Pickup ignore it.
				// Rounds and claws reach this hitbox, while a weapon lying on the ground passes
				// through.
				GameObject hitbox = Make.Go("HitBox", go.transform, Layer.Damageable);
				hitbox.Add<CapsuleCollider>(c => { c.center = new Vector3(0f, 0.9f, 0f); c.radius = 0.4f; c.height = 1.8f; c.isTrigger = true; });
				// KillPlane.OnTriggerEnter looks for HitBoxModule on the collider it meets, so the
				// module must sit on this trigger object.
				hitbox.AddComponent<HitBoxModule>();

				go.AddComponent<CompoundEntity>().Set("visibilityLayer", Visibility.AI);
				go.Add<AnimationModule>(a => a.AgentAnimator = animator);
				go.Add<HealthModule>(h => h.MaxHealth = 9f);
				go.Add<PoiseModule>(p => { p.MaxPoise = 8f; p.RefillOnEmpty = true; });
				go.AddComponent<KnockbackModule>();
				go.AddComponent<RagdollModule>();
				go.Add<AttackCenterModule>(a => a.center = center);
				go.Add<SoundEventListener>(s => s.source = source);
				go.Add<WeaponModule>(w => { w._weaponMountPoint = mount; w.Weapon = Weapons.ClawsController(mount); w.DamageMask = Visibility.Crew; });
				go.Add<HearingModule>(h => { h.HearingAbility = HearingAbility; h.HearingMask = Hearable.Crew; });
				go.Add<HearableModule>(h => h.Set("hearableLayer", Hearable.AI));
				go.AddComponent<BehaviorModifierModule>();
				go.Add<LOSDependentRendererModule>(r => r.visibilityMask = Visibility.Crew);
				// Clicked with the Attack cursor while the crew sees it.
				go.Add<LOSDependentWorldUIModule>(w => { w.Cursor = CursorManager.CursorType.Attack; w.visibilityMask = Visibility.Crew; });
				go.Add<MovableAgent>(m => m.Set("defaultSpeed", 2.5f));
				go.Add<AIBehaviors>(b => b.Set("graph", Graph()));
				go.Add<RENNOTIA.Nullpoint.Actions.ActionDebugger>(d => d.entity = go.GetComponent<CompoundEntity>());

				// Game.Boot makes Projectile ignore InternalSystems, so rounds pass through the 6
				// m sight sphere instead of striking it.
				GameObject los = Make.Go("Line Of Sight", go.transform, Layer.InternalSystems);
				los.Add<SphereCollider>(c => { c.radius = SightRadius; c.isTrigger = true; });
				// Unity reports trigger contacts only when one side has a Rigidbody. A kinematic
				// one without gravity lets the sphere report contacts while it follows its parent.
				los.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
				los.Add<AILoSManager>(l =>
				{
					l.DetectionMask = Layer.GetMask(Layer.Default, Layer.Entity);
					l.visibilityMask = Visibility.Crew;
					l.LoS_Radius_Standard = SightRadius;
				});
				return go;
			}
		}

		static RuntimeAnimatorController Controller()
		{
			var c = new RuntimeAnimatorController("Shambler");
			foreach (string p in new[] { "Velocity", "Bleeding", "KnockbackForce", "AttackAngle" })
				c.AddParameter(p, AnimatorControllerParameterType.Float);
			c.AddParameter("Knockback", AnimatorControllerParameterType.Bool);
			foreach (string p in new[] { "Fire", "Flinch" })
				c.AddParameter(p, AnimatorControllerParameterType.Trigger);
			c.AddParameter("State", AnimatorControllerParameterType.Int);
			RuntimeAnimatorController.Layer b = c.AddLayer("Base Layer");
			RuntimeAnimatorController.State idle = b.AddState("Idle", 1f, true);
			idle.behaviours.Add(ScriptableObject.CreateInstance<AgentIdleBehaviour>());
			RuntimeAnimatorController.State walk = b.AddState("Walk", 1f, true);
			// At exactly 0.1 neither Greater nor Less holds, so the state stays put. For example,
			// 0.15 moves Idle to Walk, and 0.05 moves Walk back to Idle.
			idle.AddTransition(walk).AddCondition(AnimatorConditionMode.Greater, 0.1f, "Velocity");
			walk.AddTransition(idle).AddCondition(AnimatorConditionMode.Less, 0.1f, "Velocity");
			Weapons.AddKnockback(b, idle, idle, walk);
			// A swing: the claws' reach opens, hits what is in it, and closes.
			Weapons.AddLayers(c, Weapons.Claws, 0.8f,
				new AnimationEvent { time = 0.2f, functionName = "AnimEvent_StartMelee" },
				new AnimationEvent { time = 0.35f, functionName = "AnimEvent_MeleeHit" },
				new AnimationEvent { time = 0.6f, functionName = "AnimEvent_StopMelee" });
			return c;
		}

		/// <summary>
		/// Idle until it sees crew (target the closest and chase it) or hears crew (go where the noise was). A chased target in
		/// weapon range is attacked, out of range chased again; when it dies or is out of sight the enemy goes back to its spawner.
		/// </summary>
		public static BehaviorGraph Graph()
		{
			var g = ScriptableObject.CreateInstance<BehaviorGraph>();
			IdleNode idle = g.AddNode<IdleNode>();
			EnterLOSExitConditionNode sees = g.AddNode<EnterLOSExitConditionNode>();
			sees.aggroMask = Visibility.Crew;
			HearNoiseExitConditionNode hears = g.AddNode<HearNoiseExitConditionNode>();
			hears.aggroMask = Hearable.Crew;
			TargetClosestEntityNode target = g.AddNode<TargetClosestEntityNode>();
			target.aggroMask = Visibility.Crew;
			SetTargetPositionNode toNoise = g.AddNode<SetTargetPositionNode>();
			MoveToPositionNode investigate = g.AddNode<MoveToPositionNode>();
			ReachedTargetExitConditionNode reached = g.AddNode<ReachedTargetExitConditionNode>();
			ChaseTargetNode chase = g.AddNode<ChaseTargetNode>();
			TargetEnteredRangeExitConditionNode inRange = g.AddNode<TargetEnteredRangeExitConditionNode>();
			AttackTargetNode attack = g.AddNode<AttackTargetNode>();
			TargetOutOfRangeExitConditionNode outOfRange = g.AddNode<TargetOutOfRangeExitConditionNode>();
			TargetDiedExitConditionNode died = g.AddNode<TargetDiedExitConditionNode>();
			TargetExitedLOSExitConditionNode lost = g.AddNode<TargetExitedLOSExitConditionNode>();
			SetTargetPositionToSpawnerNode toSpawner = g.AddNode<SetTargetPositionToSpawnerNode>();
			MoveToPositionNode goBack = g.AddNode<MoveToPositionNode>();

			// The Connect helper wires to[i] to output i, so argument order is output order:
			// idle's output 0 leads to sees and output 1 to hears.
			Connect(g, idle, sees, hears);
			g.Connect(sees, 0, target);
			g.Connect(target, 0, chase);
			g.Connect(hears, 0, toNoise);
			g.Connect(toNoise, 0, investigate);
			// Investigating has outputs for sight and arrival but none for another noise.
			Connect(g, investigate, sees, reached);
			// reached is shared by investigate and goBack, so either journey ends in idle.
			g.Connect(reached, 0, idle);
			// chase and attack share died and lost at outputs 1 and 2. In either state, losing the
			// target leads to toSpawner.
			Connect(g, chase, inRange, died, lost);
			g.Connect(inRange, 0, attack);
			Connect(g, attack, outOfRange, died, lost);
			g.Connect(outOfRange, 0, chase);
			g.Connect(died, 0, toSpawner);
			g.Connect(lost, 0, toSpawner);
			g.Connect(toSpawner, 0, goBack);
			// The walk back can be cut short by sight or sound, and arriving returns it to idle
			// through reached.
			Connect(g, goBack, sees, hears, reached);
			return g;
		}

		static void Connect(VignetteGraph g, VignetteNode from, params VignetteNode[] to)
		{
			for (int i = 0; i < to.Length; i++)
				g.Connect(from, i, to[i]);
		}
	}
}
