using System.Linq;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Behavior.Nodes;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using UnityEngine.Host;
using Xunit;
using Enemies = Start.Enemies;
using Make = Start.Make;
using BehaviorActions = RENNOTIA.Nullpoint.Behavior.Actions;

namespace Tests
{
	// Issue 7 (combat and enemy AI), through the start's scene and commands. The enemy stands in the Deep Room at (37, 6.5); it sees 6 m
	// around and hears footsteps 6 m away, shots 12 m.
	public class CombatTests
	{
		static readonly Vector3 EnemySpawn = new Vector3(37f, 0f, 6.5f);

		static bool Naming() => Object.FindObjectOfType<NewSurvivorGUIController>() != null;

		// The first member joins and has had time to look around.
		static CompoundEntity Begin()
		{
			Play.Boot("wait 100", "click Begin");
			Assert.True(Play.Until(Naming));
			Play.Run("click Confirm", "wait 60");
			return CrewManager.current.initialCrewMember;
		}

		static AIBehaviors Enemy() => Object.FindObjectsOfType<AIBehaviors>().OrderBy(e => Vector3.Distance(e.transform.position, EnemySpawn)).First();

		static void Place(Component entity, float x, float z, float yaw)
		{
			entity.transform.position = new Vector3(x, 0f, z);
			entity.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
		}

		// A click on the portrait of the selected member brings the camera to it, so clicks around it reach the ground.
		static void Look(CompoundEntity member) => Play.Run("click " + member.stats.Name, "wait 90");

		// An enemy that stands still (its behaviour off) where a test puts it, and takes many hits.
		static CompoundEntity Dummy(float x, float z)
		{
			GameObject dummy = Object.Instantiate(Enemies.Prefab(), new Vector3(x, 0f, z), Quaternion.Euler(0f, -90f, 0f));
			dummy.GetComponent<AIBehaviors>().enabled = false;
			dummy.GetComponent<HealthModule>().MaxHealth = 100f;
			Play.Run("wait 1");
			return dummy.GetComponent<CompoundEntity>();
		}

		static DamageData From(CompoundEntity source)
		{
			var data = new DamageData();
			data.SetSource(source.weaponMod);
			return data;
		}

		static void ClearEnemy() => CombatEvalUtils.DealDamage(Enemy().Entity, 100f, new DamageData(), null);

		static int Shots() => Play.Log.Count(l => l.StartsWith("Executing range attack"));

		[Fact]
		public void TheEnemyGoesToANoiseChasesAndAttacksWhomItSeesAndGoesBackWhenItLosesThem()
		{
			CompoundEntity ada = Begin();
			AIBehaviors enemy = Enemy();
			Assert.IsType<BehaviorActions.IdleAction>(enemy.CurrentAction);
			// Out of its sight, 11 m away, Ada shoots at something else.
			Place(ada, 26f, 6.5f, 90f);
			ada.behavior.CommandAttack(Dummy(26f, 2.5f).transform);
			Assert.IsType<BehaviorActions.IdleAction>(enemy.CurrentAction);
			Assert.True(Play.Until(() => enemy.CurrentAction is BehaviorActions.MoveToPositionAction, 200));
			Assert.True(Play.Until(() => enemy.CurrentAction is BehaviorActions.ChaseTargetAction, 200));
			Assert.Same(ada, enemy.TargetEntity);
			Assert.True(Play.Until(() => enemy.CurrentAction is BehaviorActions.AttackTargetAction, 300));
			Assert.True(Play.Until(() => ada.healthMod.CurrentHealth() < ada.healthMod.MaxHealth, 200));
			// Ada gets away: out of sight, the enemy walks back to its spawner and idles there.
			Place(ada, 0f, 0f, 0f);
			Assert.True(Play.Until(() => enemy.CurrentAction is BehaviorActions.MoveToPositionAction, 30));
			Assert.Same(enemy.Entity.agent.spawnLocation, enemy.Target);
			Assert.True(Play.Until(() => enemy.CurrentAction is BehaviorActions.IdleAction, 600));
			Assert.True(Vector3.Distance(enemy.transform.position, EnemySpawn) < 1f);
			Assert.Empty(Engine.Exceptions);
		}

		// A noise made on the silent layer (a hearable module's default) draws no one.
		[Fact]
		public void TheEnemyDoesNotHearASilentNoise()
		{
			Begin();
			AIBehaviors enemy = Enemy();
			var quiet = new GameObject("Quiet").AddComponent<HearableModule>();
			quiet.MakeNoise(new Vector3(30f, 0f, 6.5f), quiet.HearableLayer, 12f);
			Play.Run("wait 120");
			Assert.IsType<BehaviorActions.IdleAction>(enemy.CurrentAction);
		}

		[Fact]
		public void AnAttackOrderWalksIntoRangeAndShootsTheEnemyDead()
		{
			CompoundEntity ada = Begin();
			AIBehaviors enemy = Enemy();
			int active = LevelDirector.Instance.CurrentActiveEnemies;
			Place(ada, 26f, 6.5f, 90f);
			Look(ada);
			// Seen by Ada, the enemy takes the Attack cursor; the click orders the attack.
			Play.Run("click 37 6.5");
			Assert.IsType<AttackTargetAction>(ada.behavior.CurrentCommandAction);
			Assert.Equal(CursorManager.CursorType.Attack, CursorManager.current.GetCursorType());
			Assert.True(Play.Until(() => Shots() == 1, 300));
			Assert.InRange(Vector3.Distance(ada.transform.position, enemy.transform.position), 7f, 8.5f);
			Assert.True(Play.Until(() => enemy.Entity.healthMod.IsDead(), 600));
			Assert.Equal(3, Shots());
			Assert.IsType<BehaviorActions.DeathAction>(enemy.CurrentAction);
			Assert.Equal(active - 1, LevelDirector.Instance.CurrentActiveEnemies);
			Assert.True(Play.Until(() => ada.behavior.CurrentCommandAction is CrewIdleAction, 10));
			Assert.Empty(Engine.Exceptions);
		}

		// An order on what no destructable entity holds (a dummy's body) targets it and ends at once, standing or deployed.
		[Fact]
		public void AnAttackOrderOnWhatCannotBeHurtTargetsItAndEndsAtOnce()
		{
			CompoundEntity ada = Begin();
			Place(ada, 28f, -5f, 90f);
			Transform body = Dummy(34f, -5f).transform.Find("Body");
			ada.behavior.CommandAttack(body.parent);
			ada.behavior.CommandAttack(body);
			Assert.Same(body, ada.behavior.Target);
			Assert.IsType<CrewIdleAction>(ada.behavior.CurrentCommandAction);
			((CrewAgentBehaviors)ada.behavior).CommandDeployInPlace(Vector3.right);
			Assert.True(Play.Until(() => ada.behavior.CurrentCommandAction is DeployAction, 200));
			ada.behavior.CommandAttack(body);
			Assert.IsType<DeployAction>(ada.behavior.CurrentCommandAction);
		}

		// Ordered on a target in range behind cover, a member moves on (not stopped and sent again each frame) until the line of
		// fire is clear, then stops and shoots.
		[Fact]
		public void AnAttackOrderOnATargetBehindCoverMovesUntilItCanShoot()
		{
			CompoundEntity ada = Begin();
			ClearEnemy();
			Place(ada, 28f, -5f, 90f);
			CompoundEntity dummy = Dummy(33f, -5f);
			Start.Dungeon.Block("Cover", null, Layer.WallRendered, new Vector3(30f, 1.5f, -5f), new Vector3(0.5f, 3f, 2f));
			int stops = 0;
			ada.agent.MoveStopped += () => stops++;
			ada.behavior.CommandAttack(dummy.transform);
			Assert.True(Play.Until(() => Shots() == 1, 300));
			Assert.Equal(1, stops);
		}

		[Fact]
		public void FireAtWillShootsEnemiesInRangeWithoutAnOrder()
		{
			CompoundEntity ada = Begin();
			AIBehaviors enemy = Enemy();
			Place(ada, 30f, 6.5f, 90f);
			Play.Run("click Fire At Will");
			Assert.True(Play.Until(() => ada.behavior.CurrentCommandAction is RangedPassiveAttackAction, 10));
			Assert.True(Play.Until(() => enemy.Entity.healthMod.CurrentHealth() < enemy.Entity.healthMod.MaxHealth, 60));
			Assert.Equal(ada.healthMod.MaxHealth, ada.healthMod.CurrentHealth());
			Play.Run("click Fire At Will", "wait 2");
			Assert.IsType<CrewIdleAction>(ada.behavior.CurrentCommandAction);
		}

		[Fact]
		public void EnemyHitsHurtTheCrewAndKillAMemberAtZero()
		{
			CompoundEntity ada = Begin();
			string name = ada.stats.Name;
			PortraitController portrait = Object.FindObjectsOfType<PortraitController>().Single(p => p.myCrewEntity == ada);
			GUIController overhead = ada.GetComponentInChildren<GUIController>();
			// Her rifle is empty and she carries no rounds: she cannot fight back.
			ada.weaponMod.Weapon.Randomize(0);
			Place(ada, 33f, 6.5f, 90f);
			Assert.True(Play.Until(() => ada.healthMod.CurrentHealth() < ada.healthMod.MaxHealth, 300));
			Assert.Equal(80, portrait.Health.valueCurrent);
			Assert.Equal("2", overhead.DamageText.text);
			float x = ada.transform.position.x;
			// The second swing empties her poise: she is knocked back.
			Assert.True(Play.Until(() => ada.transform.position.x < x - 0.05f, 200));
			Assert.True(Play.Until(() => ada.healthMod.IsDead(), 900));
			Assert.IsType<DeathAction>(ada.behavior.CurrentCommandAction);
			Assert.Contains(name, LevelDirector.Instance.Casualties);
			Assert.False(CrewManager.current.Contains(ada));
			Assert.Contains(Object.FindObjectsOfType<WeaponPickup>(), p => p.root.activeSelf && Vector3.Distance(p.transform.position, ada.transform.position) < 1f);
			Assert.True(Play.Until(() => portrait == null, 200));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void TheOverheadHealthBarShowsTheHealthOnceTheMemberIsSelectedAgain()
		{
			CompoundEntity ada = Begin();
			GUIController overhead = ada.GetComponentInChildren<GUIController>();
			overhead.DisplayHealthOnDamageTaken = false;
			RENNOTIA.Nullpoint.SimpleSelect.Selections.ClearSelection();
			ada.healthMod.RemoveHealth(3f, false);
			RENNOTIA.Nullpoint.SimpleSelect.Selections.AddSelection(ada.selectableMod, true);
			Assert.Equal(70, overhead.HealthBar.valueCurrent);
		}

		[Fact]
		public void TheLastMemberDyingShowsTheResetScreenWhoseButtonRestarts()
		{
			CompoundEntity ada = Begin();
			CompoundEntity dana = Object.FindObjectsOfType<CompoundEntity>().Where(c => c.crewAcquisition != null && !c.crewAcquisition.acquired).OrderBy(c => c.transform.position.magnitude).First();
			dana.crewAcquisition.ForceAcquire();
			Assert.True(Play.Until(Naming));
			Play.Run("click Confirm", "wait 2");
			Assert.True(CombatEvalUtils.DealDamage(ada, 100f, new DamageData(), ada.transform));
			Play.Run("wait 2");
			Assert.Equal(1, CrewManager.current.CrewSize);
			Assert.Null(Object.FindObjectOfType<ResetMenuController>());
			CombatEvalUtils.DealDamage(dana, 100f, new DamageData(), dana.transform);
			Play.Run("wait 2");
			Assert.NotNull(Object.FindObjectOfType<ResetMenuController>());
			Assert.True(Play.Shows("All of the crew are lost."));
			Play.Run("click Restart", "wait 3");
			Assert.True(Play.Until(() => Play.Find<LevelGenerator>() != null && Play.Find<LevelGenerator>().IsLoaded));
			Play.Run("wait 2");
			Assert.NotNull(Object.FindObjectOfType<StartMenuController>());
			Assert.Null(Object.FindObjectOfType<ResetMenuController>());
			Assert.Empty(Engine.Exceptions);
		}

		// Graph flow, run by an enemy put away in the Deep Room's corner: of two per-frame conditions holding at once the first
		// output wins; an action gathers its own conditions, then those behind a jump node; an event condition fires when its
		// event comes, not by polling; an evaluation node's unconnected output leads back to the graph's entry.
		[Fact]
		public void TheBehaviourGraphFollowsItsOutputs()
		{
			CompoundEntity ada = Begin();
			var g = ScriptableObject.CreateInstance<BehaviorGraph>();
			IdleNode start = g.AddNode<IdleNode>(), first = g.AddNode<IdleNode>(), second = g.AddNode<IdleNode>();
			TimeoutExitConditionNode now = g.AddNode<TimeoutExitConditionNode>(), nowToo = g.AddNode<TimeoutExitConditionNode>(), late = g.AddNode<TimeoutExitConditionNode>();
			late.minExitTime = late.maxExitTime = 100f;
			BehaviorJumpNode jump = g.AddNode<BehaviorJumpNode>();
			ReceivedDamageExitConditionNode hurt = g.AddNode<ReceivedDamageExitConditionNode>();
			EvaluateHealthNode weak = g.AddNode<EvaluateHealthNode>();
			weak.health = 5f;
			g.Connect(start, 0, now);
			g.Connect(start, 1, nowToo);
			g.Connect(now, 0, first);
			g.Connect(nowToo, 0, second);
			g.Connect(first, 0, jump);
			g.Connect(first, 1, late);
			g.Connect(jump, 0, hurt);
			g.Connect(hurt, 0, weak);
			g.Connect(weak, 0, second);
			g.Connect(late, 0, second);
			GameObject prefab = Enemies.Prefab();
			Make.Set(prefab.GetComponent<AIBehaviors>(), "graph", g);
			AIBehaviors actor = Object.Instantiate(prefab, new Vector3(40f, 0f, -7f), Quaternion.identity).GetComponent<AIBehaviors>();

			Play.Run("wait 1");
			Assert.Same(first, actor.CurrentNode);
			Assert.Equal(new[] { "TimeoutExitCondition", "ReceivedDamageExitCondition" }, actor.CurrentAction.GetExitConditions().Select(c => c.GetType().Name));
			Play.Run("wait 10");
			Assert.Same(first, actor.CurrentNode);
			// Hurt but not weak (under 5 health): the unconnected output leads to the entry; weak: to the connected one.
			CombatEvalUtils.DealDamage(actor.Entity, 1f, From(ada), ada.transform);
			Assert.Same(start, actor.CurrentNode);
			Play.Run("wait 1");
			Assert.Same(first, actor.CurrentNode);
			CombatEvalUtils.DealDamage(actor.Entity, 4f, From(ada), ada.transform);
			Assert.Same(second, actor.CurrentNode);
			Assert.Empty(Engine.Exceptions);
		}

		// Fire at will keeps to the weapon's maximum range (10 m) and to a clear line of fire.
		[Fact]
		public void FireAtWillKeepsToRangeAndSight()
		{
			CompoundEntity ada = Begin();
			ClearEnemy();
			Place(ada, 26f, -5f, 90f);
			CompoundEntity target = Dummy(37.5f, -5f);
			Play.Run("click Fire At Will", "wait 60");
			Assert.Equal(0, Shots());
			target.transform.position = new Vector3(35f, 0f, -5f);
			Assert.True(Play.Until(() => Shots() == 1, 30));
			// Cover (a rendered wall) between them: Ada still sees the target, but holds her fire.
			target.transform.position = new Vector3(33f, 0f, -5f);
			Start.Dungeon.Block("Cover", null, Layer.WallRendered, new Vector3(30f, 1.5f, -5f), new Vector3(0.5f, 3f, 2f));
			Play.Run("wait 90");
			Assert.Equal(1, Shots());
			Assert.Contains(target, ada.los_Manager.VisibleEntities);
			// Out of sight and back in the open, the same target is shot again.
			target.transform.position = new Vector3(26f, 0f, -20f);
			Play.Run("wait 30");
			target.transform.position = new Vector3(30f, 0f, -3f);
			Assert.True(Play.Until(() => Shots() == 2, 120));
		}

		// A hit takes health and poise, and knocks back only once the poise is used up; a large wound starts a bleed-out that
		// takes a twentieth of the health a tick.
		[Fact]
		public void DamageWithPoiseKnockbackAndBleedOut()
		{
			CompoundEntity ada = Begin();
			ClearEnemy();
			Place(ada, 28f, -5f, 90f);
			CompoundEntity dummy = Dummy(34f, -5f);
			Animator animator = dummy.animationMod.AgentAnimator;
			ada.behavior.CommandAttack(dummy.transform);
			Assert.True(Play.Until(() => dummy.healthMod.CurrentHealth() < dummy.healthMod.MaxHealth, 120));
			Assert.False(animator.GetBool("Knockback"));
			Assert.True(Play.Until(() => dummy.healthMod.CurrentHealth() < dummy.healthMod.MaxHealth - 3f, 150));
			Assert.True(animator.GetBool("Knockback"));

			Assert.True(CombatEvalUtils.DealDamage(ada, 9.4f, From(dummy), dummy.transform));
			Assert.True(ada.healthMod.IsBleeding());
			Play.Run("wait 1");
			Assert.Contains(Play.Screen(), l => l.StartsWith("ui Image 'Bleeding Icon' 'Canvas/Portraits/Portrait(Clone)/Bleeding/"));
			Assert.Contains(Play.Screen(), l => l.StartsWith("ui Image 'Bleeding Icon' '" + ada.name + "/GUI Mount/Overhead GUI(Clone)/Bleeding/"));
			Assert.True(Play.Until(() => ada.healthMod.CurrentHealth() < 0.6f, 200));
			Assert.Equal(0.1f, ada.healthMod.CurrentHealth(), 3);
		}

		// A round of the given make, fired by the member from a metre before her towards the point.
		static Projectile Fire(CompoundEntity from, Vector3 at, System.Action<WeaponItem> make)
		{
			var item = ScriptableObject.CreateInstance<WeaponItem>();
			item.ProjectileSpeed = 24f;
			item.DirectDamage = 1f;
			item.Lifespan = 1f;
			make(item);
			Vector3 muzzle = from.transform.position + from.transform.forward + Vector3.up;
			var round = Object.Instantiate(Start.Weapons.Rifle.ProjectileVisual, muzzle, Quaternion.identity).GetComponent<Projectile>();
			round.Launch(item, new Vector3(at.x, muzzle.y, at.z), from.transform, from.weaponMod);
			return round;
		}

		// A piercing round hurts an entity once however many of its hitboxes it passes; a round of no lifespan lives to the cap.
		[Fact]
		public void RoundsHitEachEntityOnceAndLiveTheirTime()
		{
			CompoundEntity ada = Begin();
			ClearEnemy();
			Place(ada, 28f, -5f, 90f);
			CompoundEntity dummy = Dummy(34f, -5f);
			GameObject second = Object.Instantiate(dummy.GetComponentInChildren<HitBoxModule>().gameObject, dummy.transform);
			second.transform.position = dummy.transform.position + new Vector3(1f, 0f, 0f);
			Fire(ada, dummy.transform.position, i => i.Piercing = true);
			Play.Run("wait 30");
			Assert.Equal(99f, dummy.healthMod.CurrentHealth());

			Projectile slow = Fire(ada, dummy.transform.position, i => { i.Lifespan = 0f; i.ProjectileSpeed = 1f; });
			Play.Run("wait 10");
			Assert.True(slow != null);
			Assert.Empty(Engine.Exceptions);
		}

		// Knockback on a character controller moves as far whatever the frame rate, and lifts as well as pushes.
		[Fact]
		public void ControllerKnockbackKeepsToTimeAndLifts()
		{
			CompoundEntity ada = Begin();
			ClearEnemy();
			CompoundEntity a = Dummy(28f, -5f), b = Dummy(28f, -2f);
			a.knockbackMod.Knockback(Vector3.right, 2f);
			Play.Run("wait 60");
			Time.timeScale = 0.5f;
			b.knockbackMod.Knockback(Vector3.right, 2f);
			Play.Run("wait 120");
			Time.timeScale = 1f;
			Assert.Equal(a.transform.position.x, b.transform.position.x, 2);
			a.knockbackMod.Knockback(new Vector3(1f, 1f, 0f), 2f);
			Play.Run("wait 5");
			Assert.True(a.transform.position.y > 0.01f);
		}

		// However it is hit after death, an entity dies once: one DeathAction, one count off the active enemies, one casualty.
		[Fact]
		public void DeathHappensOnce()
		{
			CompoundEntity ada = Begin();
			AIBehaviors enemy = Enemy();
			int active = LevelDirector.Instance.CurrentActiveEnemies;
			Assert.True(CombatEvalUtils.DealDamage(enemy.Entity, 100f, From(ada), ada.transform));
			BehaviorAction death = enemy.CurrentAction;
			Assert.IsType<BehaviorActions.DeathAction>(death);
			Assert.False(CombatEvalUtils.DealDamage(enemy.Entity, 100f, From(ada), ada.transform));
			Play.Run("wait 5");
			Assert.Same(death, enemy.CurrentAction);
			Assert.Equal(active - 1, LevelDirector.Instance.CurrentActiveEnemies);
			Assert.DoesNotContain(Play.Log, l => l.Contains("double death"));

			// A killing blow that also starts a bleed-out is one death.
			ada.healthMod.RemoveHealth(1000f);
			Assert.Equal(new[] { ada.stats.Name }, LevelDirector.Instance.Casualties);
			Assert.DoesNotContain(Play.Log, l => l.Contains("Double ragdoll"));
		}
	}
}
