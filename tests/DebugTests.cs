/*
 * Tests the in-game debugging tools: the panels opened by the BackQuote key and their per-entity
 * toggles, action logging, an enemy's behaviour-graph panel, the level director's counters and the
 * ragdoll key. They also test the behaviour-graph editor's create-node menu and node views. Panel
 * searches the screen's immediate-mode GUI lines for a label. Begin does not boot, so each game
 * test calls Play.Boot before it.
 */
using System;
using System.Linq;
using System.Reflection;
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.NodeViews;
using LanleVan.Vignette.VignettitorCore;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.NodeViews;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Behavior.Nodes;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using UnityEngine.Host;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	public class DebugTests
	{
		// Begins and confirms the first survivor's name: the first crew member is in play.
		static CompoundEntity Begin()
		{
			Play.Run("click Begin");
			Assert.True(Play.Until(() => Object.FindObjectOfType<NewSurvivorGUIController>() != null));
			Play.Run("click Confirm");
			return CrewManager.current.initialCrewMember;
		}

		/// <summary>
		/// Labels are usually passed in quotes, so the text has to appear as a complete label.
		/// </summary>
		static bool Panel(string label) => Play.Screen().Any(l => l.StartsWith("gui") && l.Contains(label));

		[Fact]
		public void TheDebuggerKeyShowsThePanelsWhoseTogglesWorkAlsoAfterARestart()
		{
			Play.Boot("wait 100");
			CompoundEntity first = Begin();
			// Any entity other than the first member, used to show that the toggles do not spread
			// to other entities.
			CompoundEntity other = Object.FindObjectsOfType<CompoundEntity>().First(e => e != first);
			Assert.False(Panel("Current Action"));

			Play.Run("key BackQuote");
			Assert.True(Panel("'" + first.RichTextName + "'"));
			Assert.True(Panel("'Current Action: CrewIdleAction'"));

			// The first panel's controls belong to the first crew member only.
			Play.Run("click Invulnerable", "click Infinite Ammo", "click Logs On", "wait 1");
			Assert.True(first.healthMod.Invulnerable && first.weaponMod.InfiniteAmmo);
			Assert.False(other.healthMod.Invulnerable || other.weaponMod.InfiniteAmmo);
			Assert.True(Panel("'Logs Off'") && Panel("'Invulnerable' on"));
			float health = first.healthMod.CurrentHealthPercent();
			// Damage dealt to an invulnerable member reports false and leaves her health
			// percentage unchanged.
			Assert.False(CombatEvalUtils.DealDamage(first, 5f, new DamageData(), null));
			Assert.Equal(health, first.healthMod.CurrentHealthPercent());

			// After Hide, the member's panel is gone, and the next key press leaves no Current
			// Action panel drawn.
			Play.Run("click Hide", "wait 1");
			Assert.False(Panel("'" + first.RichTextName + "'"));
			Play.Run("key BackQuote");
			Assert.False(Panel("Current Action"));

			// The game manager keeps its debuggers across loads: the new scene's manager answers the key.
			Play.Run("key Escape", "click Restart", "wait 3");
			Assert.True(Play.Until(() => Play.Find<LevelGenerator>() != null && Play.Find<LevelGenerator>().IsLoaded));
			Play.Run("key BackQuote");
			// After the restart, the key shows a cowering survivor's panel, because no member has
			// been recruited yet.
			Assert.True(Panel("'Current Action: CowerAction'"));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void TheDebuggerKeyBeforeAnyDebuggerIsRegisteredDoesNothing()
		{
			Play.Boot("wait 100");
			// As in a scene loaded before any debugger registered (the key's table is static).
			typeof(GameManager).GetField("_debuggers", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			Play.Run("key BackQuote", "wait 1");
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void LogsOnPrintsTheMembersActionLinesUntilLogsOff()
		{
			Play.Boot("wait 100");
			Begin();
			Play.Run("key BackQuote", "click Logs On", "rdrag 5 0 5 4", "wait 5");
			// Counts the "starting new" log lines produced while Logs On is active. After Logs
			// Off, another command adds none.
			int lines = Play.Log.Count(l => l.Contains("starting new"));
			Assert.True(lines > 0);
			Play.Run("click Logs Off", "rdrag -3 0 -3 4", "wait 5");
			Assert.Equal(lines, Play.Log.Count(l => l.Contains("starting new")));
		}

		[Fact]
		public void TheEnemysPanelShowsItsGraphActionSwitchesItsRendererAndLeavesWhenDisabled()
		{
			Play.Boot("wait 100");
			AIBehaviors enemy = null;
			// The assignment inside the lambda keeps the AI found on the poll where it first has
			// an action.
			Assert.True(Play.Until(() => (enemy = Play.Find<AIBehaviors>()) != null && enemy.CurrentAction != null));
			Play.Run("key BackQuote");
			// The action line names the current action and, in brackets, its graph node's ID.
			Assert.True(Panel("'Current Action: " + enemy.CurrentAction + " [" + enemy.CurrentAction.Node.NodeID + "]'"));
			Assert.True(Panel("'Exit Conditions: '") && Panel("'Always Show'"));
			// Clicking Always Show leaves the enemy's line-of-sight renderer disabled and shows a
			// LOS Renderer control.
			Play.Run("click Always Show", "wait 1");
			Assert.False(enemy.Entity.losDependentRenderer.IsEnabled);
			Assert.True(Panel("'LOS Renderer'"));

			// Dead, it runs a DeathAction of no graph node; a disabled panel is not drawn, a re-enabled one once.
			CombatEvalUtils.DealDamage(enemy.Entity, 100f, new DamageData(), null);
			Play.Run("wait 1");
			Assert.True(Panel("'Current Action: DeathAction []'"));
			var panel = enemy.GetComponent<RENNOTIA.Nullpoint.Actions.ActionDebugger>();
			// While disabled, the panel is not drawn. After it is enabled again, exactly one label
			// line appears.
			panel.enabled = false;
			Play.Run("wait 1");
			Assert.False(Panel("'" + enemy.Entity.RichTextName + "'"));
			panel.enabled = true;
			Play.Run("wait 1");
			Assert.Single(Play.Screen(), l => l == "gui Label '" + enemy.Entity.RichTextName + "'");
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void TheSceneLevelDirectorCountsAndShowsTheLostCrew()
		{
			Play.Boot("wait 100");
			LevelDirector director = Play.Find<LevelDirector>();
			// The static Instance is the scene's only director.
			Assert.Same(director, LevelDirector.Instance);
			Assert.Single(Object.FindObjectsOfType<LevelDirector>());
			int lost = director.CurrentLostCrew;
			// At boot the lost-crew count equals the number of acquisition modules in the scene.
			// Recruiting the first member lowers it by one.
			Assert.Equal(Object.FindObjectsOfType<CrewAcquisitionModule>().Length, lost);
			Assert.True(Panel("'Current Lost Crew: " + lost + "'"));
			Assert.True(Panel("'Current Map Progress: 0%'") && Panel("'Current Active Enemies: " + director.CurrentActiveEnemies + "'"));

			Begin();
			Assert.True(Panel("'Current Lost Crew: " + (lost - 1) + "'"));
		}

		[Fact]
		public void SpaceTogglesTheCrewsRagdolls()
		{
			Play.Boot("wait 100");
			CompoundEntity first = Begin();
			Animator animator = first.animationMod.AgentAnimator;
			// Each Space press toggles the member's animator, off and then on again.
			Play.Run("key Space");
			Assert.False(animator.enabled);
			Play.Run("key Space");
			Assert.True(animator.enabled);
		}

		// Editor parts: the create-node state and its menu, and the node views.

		[BehaviorNodeMenu("Test/Probe A"), BehaviorNodeMenu("Test/Probe B")]
		class ProbeNode : EmptyExitConditionNode { }

		/// <summary>
		/// It inherits from a menu-listed node but has no attribute of its own. The lookup passes
		/// false for inherit, so this class gets no entry.
		/// </summary>
		class UntaggedIdleNode : IdleNode { }

		/// <summary>
		/// A plain Vignette node with a NodeMenu attribute is not a BehaviorNode, so the behaviour
		/// menu leaves it out.
		/// </summary>
		[NodeMenu("Test/Plain")]
		class PlainNode : VignetteNode { }

		[Fact]
		public void TheGraphEditorOffersBehaviorNodesAndLabelsTheirOutputs()
		{
			var graph = ScriptableObject.CreateInstance<BehaviorGraph>();
			IdleNode idle = graph.AddNode<IdleNode>();
			EvaluateTargetsInLOSNode los = graph.AddNode<EvaluateTargetsInLOSNode>();
			RandomBranchNode branch = graph.AddNode<RandomBranchNode>();
			TargetClosestEntityNode closest = graph.AddNode<TargetClosestEntityNode>();
			var editor = new BehaviorGraphVignettitor(graph, new VignettitorDataController());

			// The arguments are stored in the new state unchanged: parent 3, output 1 and the
			// given position.
			editor.EnterCreateNodeState(3, 1, new Vector2(10f, 20f));
			NewBehaviorNodeState state = Assert.IsType<NewBehaviorNodeState>(editor.state);
			Assert.Equal((3, 1, new Vector2(10f, 20f)), (state.parent, state.OutputIndex, state.position));
			BehaviorNodeMenu menu = Assert.IsType<BehaviorNodeMenu>(state.nodeMenu);
			// Builds the expected menu as one (path, type) pair for each BehaviorNodeMenu
			// attribute on each concrete BehaviorNode subclass, across the game and test
			// assemblies. Both sides are sorted by ordinal path before being compared.
			var expected = typeof(BehaviorNode).Assembly.GetTypes().Concat(typeof(DebugTests).Assembly.GetTypes())
				.Where(t => !t.IsAbstract && t.IsSubclassOf(typeof(BehaviorNode)))
				.SelectMany(t => t.GetCustomAttributes<BehaviorNodeMenuAttribute>(false).Select(a => (a.menuPath, t)));
			Assert.Equal(expected.OrderBy(p => p.menuPath, StringComparer.Ordinal), menu.items.Select(p => (p.Key, p.Value)).OrderBy(p => p.Key, StringComparer.Ordinal));
			Assert.Equal(typeof(IdleNode), menu.items["Action/Idle"]);
			Assert.Equal(typeof(ProbeNode), menu.items["Test/Probe B"]);
			Assert.DoesNotContain(typeof(UntaggedIdleNode), menu.items.Values);
			Assert.False(menu.items.ContainsKey("Test/Plain"));

			Assert.IsType<ActionBehaviorNodeView>(VignetteNodeView.Create(idle));
			// Output 1's labels: "False" for the line-of-sight evaluation, "1" for the random
			// branch and "No Target" for the closest-target node.
			Assert.Equal(("False", "1", "No Target"), (VignetteNodeView.Create(los).GetConnectionLabel(1), VignetteNodeView.Create(branch).GetConnectionLabel(1), VignetteNodeView.Create(closest).GetConnectionLabel(1)));
		}
	}
}
