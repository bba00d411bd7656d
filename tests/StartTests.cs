/*
 * Checks the start flow, from the loading bar and start menu through naming, camera panning, the
 * pause menu, restarting and the success screen. Each test boots the game through Play and drives
 * it with clicks, keys and waits. It then reads the outcome from the host screen's lines, the
 * managers' singletons, Time.timeScale and Engine.Exceptions. Begin stops at the naming menu with
 * the first survivor, so tests built on it start with the game paused and the name unconfirmed.
 */
using System.Linq;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.SimpleSelect;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		/// <summary>
		/// A menu counts as open while an active object of type T can be found; a closed menu is
		/// expected to be gone, not merely hidden.
		/// </summary>
		static bool MenuOpen<T>() where T : MenuGUIController => Object.FindObjectOfType<T>() != null;

		static CompoundEntity Begin()
		{
			Play.Boot("wait 100", "click Begin");
			Assert.True(Play.Until(MenuOpen<NewSurvivorGUIController>));
			return CrewManager.current.initialCrewMember;
		}

		[Fact]
		public void TheGameLoadsTheLevelAndShowsTheStartMenu()
		{
			Play.Boot("wait 2");
			// Two frames in, the level is still loading, so the bar must be on screen; once
			// loading ends it must be gone.
			Assert.Contains(Play.Screen(), l => l.StartsWith("ui Slider") && l.Contains("Loading Bar"));
			Assert.True(Play.Until(() => Play.Find<LevelGenerator>().IsLoaded));
			Play.Run("wait 2");
			Assert.True(MenuOpen<StartMenuController>());
			Assert.DoesNotContain(Play.Screen(), l => l.Contains("Loading Bar"));
			// The Website button opens its address (the OpenURL stand-in prints it).
			var printed = new System.IO.StringWriter();
			System.IO.TextWriter console = System.Console.Out;
			System.Console.SetOut(printed);
			Play.Run("click Website");
			System.Console.SetOut(console);
			Assert.Contains("Application.OpenURL: https://example.com/", printed.ToString());
			Assert.NotNull(CrewManager.current.initialCrewMember);
			// The initial member exists before Begin but only counts toward the crew once it is
			// acquired.
			Assert.Equal(0, CrewManager.current.CrewSize);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void BeginStandsTheFirstSurvivorUpIntoTheCrew()
		{
			CompoundEntity first = Begin();
			Play.Run("wait 2");
			Assert.Equal(1, CrewManager.current.CrewSize);
			Assert.True(first.selectableMod.IsSelected());
			Assert.True(first.crewAcquisition.acquired);
			Assert.True(GameManager.current.RTSCamControls.GetComponent<RtsCameraMouse>().enabled);
			// Time stays stopped while the naming menu waits for a name.
			Assert.Equal(0f, Time.timeScale);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void NamingTheSurvivorSetsTheNameAndUnpauses()
		{
			CompoundEntity first = Begin();
			// A backspace typed into the name field leaves the Confirm button switched off, which
			// its screen line shows by ending in ' off'.
			Play.Run("type \\b");
			Assert.Contains(Play.Screen(), l => l.Contains("'Confirm'") && l.EndsWith(" off"));
			// Neither the button nor Return confirms an empty name.
			Play.Run("click Confirm", "key Return", "wait 2");
			Assert.True(MenuOpen<NewSurvivorGUIController>());
			Play.Run("click Name Field", "type Zed", "key Return", "wait 2");
			Assert.Equal("Zed", first.stats.Name);
			Assert.False(MenuOpen<NewSurvivorGUIController>());
			Assert.Equal(1f, Time.timeScale);
			Assert.True(Play.Shows("ui Text 'Zed'"));
		}

		[Fact]
		public void TheArrowKeysPanTheViewOnlyOnceTheFirstMemberIsSelected()
		{
			Play.Boot("wait 100");
			Transform cam = Camera.main.transform;
			Vector3 locked = cam.position;
			Play.Run("key UpArrow");
			// Before any member is selected, the arrow key must not move the camera at all.
			Assert.Equal(locked, cam.position);
			Play.Run("click Begin");
			Assert.True(Play.Until(() => CrewManager.current.initialCrewMember.selectableMod.IsSelected()));
			Vector3 unlocked = cam.position;
			Play.Run("key UpArrow");
			// Up pans toward +z; the 0.1 margin asks for a real move, not rounding drift.
			Assert.True(cam.position.z > unlocked.z + 0.1f);
		}

		[Fact]
		public void EscapeTogglesThePauseMenu()
		{
			CompoundEntity first = Begin();
			Play.Run("click Confirm", "key Escape");
			Assert.True(MenuOpen<PauseMenuController>());
			Assert.Equal(0f, Time.timeScale);
			// The menu's click blocker covers the floor behind it: a right click there gives no move order.
			Play.Run("rclick 4 -4");
			Assert.IsType<CrewIdleAction>(first.behavior.CurrentCommandAction);
			Play.Run("click Options", "drag Volume 0 0");
			// The drag leaves the global listener volume at 0.5, to two decimal places; the test
			// sets it back to 1 at the end, because the value outlives the test.
			Assert.Equal(0.5f, AudioListener.volume, 2);
			Play.Run("click Back");
			Assert.True(Play.Shows("'Resume'"));
			// Escape closes the menu; the 40 frames give it time to go before timeScale is checked
			// back at 1.
			Play.Run("key Escape", "wait 40");
			Assert.False(MenuOpen<PauseMenuController>());
			Assert.Equal(1f, Time.timeScale);
			Play.Run("key Escape");
			// Escape reopens the menu, and its Resume button must be shown enabled, so its line
			// must not end in ' off'.
			Assert.Contains(Play.Screen(), l => l.Contains("'Resume'") && !l.EndsWith(" off"));
			Play.Run("click Resume", "wait 40");
			Assert.False(MenuOpen<PauseMenuController>());
			AudioListener.volume = 1f;
		}

		[Fact]
		public void RestartReloadsTheLevel()
		{
			CompoundEntity first = Begin();
			Play.Run("click Confirm", "key Escape", "click Restart", "wait 3");
			Assert.Contains(Play.Screen(), l => l.Contains("Loading Bar"));
			Assert.True(Play.Until(() => Play.Find<LevelGenerator>() != null && Play.Find<LevelGenerator>().IsLoaded));
			Play.Run("wait 2");
			// Unity's overloaded == reports the destroyed member as null, so the restart replaced
			// the level's objects rather than keeping them.
			Assert.True(first == null);
			Assert.True(MenuOpen<StartMenuController>());
			Assert.NotNull(CrewManager.current.initialCrewMember);
			Assert.Equal(1f, Time.timeScale);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void LeavingTheMapShowsTheSuccessScreenWhoseButtonRestarts()
		{
			Begin();
			Play.Run("click Confirm", "click Leave Map Button");
			Assert.True(MenuOpen<SuccessMenuController>());
			Play.Run("click Restart", "wait 3");
			// The Restart button on the success screen reloads the level just as the pause menu's
			// does, and the success menu is gone once loading ends.
			Assert.True(Play.Until(() => Play.Find<LevelGenerator>() != null && Play.Find<LevelGenerator>().IsLoaded));
			Assert.False(MenuOpen<SuccessMenuController>());
		}
	}
}
