/*
 * Plays the game from its start scene through scripted input (Play.Boot, Run and Until) and checks
 * crew recruiting, selection, move and deploy commands, and the portrait and menu GUI. Begin
 * confirms the first member's name, and Recruits builds a three-member crew on top of it by
 * walking that member to both survivor markers. Nearly every test starts from one of these two.
 * Actions samples a member's command action types while commands play, so tests can compare whole
 * action sequences. Coordinates are world x and z on the ground plane of the Entrance and Hall
 * layout.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.SimpleSelect;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Tests
{
	// Issue 5 (crew control) and recruiting survivors (issue 8, job 4), through the start's scene and commands.
	public class CrewTests
	{
		// The Entrance's survivor markers (Survivors.cs), and bare floor there.
		const string FirstSurvivor = "-5 0", SecondSurvivor = "0 -5", Floor = "-2.5 2.5";

		/// <summary>
		/// True while the new-survivor naming dialog exists. Each recruitment opens it, and the
		/// dialog must be confirmed before play goes on.
		/// </summary>
		static bool Naming() => Object.FindObjectOfType<NewSurvivorGUIController>() != null;
		/// <summary>
		/// A component's position as a command argument. Height is dropped because commands address
		/// the ground by x and z.
		/// </summary>
		static string At(Component c) => At(c.transform.position.x, c.transform.position.z);
		/// <summary>
		/// Invariant culture keeps the decimal point, so a value of 2.5 is written "2.5" and never
		/// "2,5", whatever the machine's locale.
		/// </summary>
		static string At(float x, float z) => string.Format(CultureInfo.InvariantCulture, "{0} {1}", x, z);
		/// <summary>
		/// The registry's current selection in its own order. Assertions compare whole arrays, so
		/// the order matters as well as the members.
		/// </summary>
		static Selectable[] Selected() => Selections.GetSelected();
		/// <summary>
		/// Zeroes y so that distance checks measure only ground-plane offsets.
		/// </summary>
		static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);
		/// <summary>
		/// Crew agents not yet acquired, that is, survivors still waiting to be recruited.
		/// </summary>
		static CrewAgentBehaviors[] Survivors() => Object.FindObjectsOfType<CrewAgentBehaviors>().Where(b => !b.Entity.crewAcquisition.acquired).ToArray();

		/// <summary>
		/// Boots the scene, waits for the naming dialog, confirms it and returns the first member.
		/// That member is left selected, so the next click commands her.
		/// </summary>
		static CompoundEntity Begin()
		{
			Play.Boot("wait 100", "click Begin");
			Assert.True(Play.Until(Naming));
			Play.Run("click Confirm");
			return CrewManager.current.initialCrewMember;
		}

		// The first member (selected) walks to each of the Entrance's two survivors and recruits them.
		static CompoundEntity[] Recruits()
		{
			// After Begin the first member is selected, so each marker click sends her to recruit
			// that survivor.
			Begin();
			foreach (string survivor in new[] { FirstSurvivor, SecondSurvivor })
			{
				Play.Run("click " + survivor);
				// The larger limit of 900 allows for the walk to the marker before the interaction
				// ends in the naming dialog.
				Assert.True(Play.Until(Naming, 900));
				Play.Run("click Confirm");
			}
			// The initial member plus the two survivors makes three.
			Assert.Equal(3, CrewManager.current.CrewSize);
			// Tests index this array as crew slots; for example, key Alpha3 is expected to select
			// element 2.
			return CrewManager.current.ActiveCrew.Take(3).ToArray();
		}

		// A left drag over the screen box around the members (with a margin).
		static string BoxAround(params CompoundEntity[] crew)
		{
			// The box spans the members' extreme positions plus 1.5 on each side, so it covers
			// their bodies and not only their centres.
			float x0 = crew.Min(c => c.transform.position.x) - 1.5f, x1 = crew.Max(c => c.transform.position.x) + 1.5f;
			float z0 = crew.Min(c => c.transform.position.z) - 1.5f, z1 = crew.Max(c => c.transform.position.z) + 1.5f;
			// The drag runs from (min x, max z) to (max x, min z). For example, members spanning x
			// -5..0 and z -5..0 give "drag -6.5 1.5 1.5 -6.5".
			return "drag " + At(x0, z1) + " " + At(x1, z0);
		}

		// The command actions a member runs while the commands play and until it idles, in order.
		static List<System.Type> Actions(CrewAgentBehaviors member, params string[] commands)
		{
			var seen = new List<System.Type>();
			// Appends the current action type only when it differs from the last one recorded. An
			// action lasting many samples therefore appears once, and the list holds consecutive
			// runs.
			void Note()
			{
				System.Type t = member.CurrentCommandAction.GetType();
				if (seen.Count == 0 || seen[seen.Count - 1] != t)
					seen.Add(t);
			}
			foreach (string command in commands)
			{
				Play.Run(command);
				// Samples once after each command, before the waiting phase. An action that starts
				// and ends between two samples does not appear in the list.
				Note();
			}
			// Idle and Deploy both count as end states. The result of Until is not asserted, so on
			// timeout the list gathered so far is returned.
			Play.Until(() => { Note(); return member.CurrentCommandAction is CrewIdleAction || member.CurrentCommandAction is DeployAction; }, 900);
			return seen;
		}

		/// <summary>
		/// A survivor cowers, huddled and unselectable, until a crew member reaches it, interacts
		/// and confirms its name.
		/// </summary>
		[Fact]
		public void ASurvivorCowersUntilACrewMemberRecruitsIt()
		{
			CompoundEntity first = Begin();
			// Ordering by squared distance from the origin picks the survivor nearest the world
			// centre.
			CrewAgentBehaviors survivor = Survivors().OrderBy(s => s.transform.position.sqrMagnitude).First();
			Assert.IsType<CowerAction>(survivor.CurrentCommandAction);
			Assert.True(survivor.Entity.animationMod.AgentAnimator.GetBool("Huddled"));
			Assert.False(survivor.Entity.selectableMod.IsSelectable);
			// Before recruiting, no screen line shows the survivor's name in quotes.
			Assert.DoesNotContain(Play.Screen(), l => l.Contains("'" + survivor.Entity.stats.Name + "'"));

			// Clicking the survivor with the first member selected sets the interact cursor and
			// starts a move to the interaction position.
			Play.Run("click " + At(survivor));
			Assert.Equal(CursorManager.CursorType.Interact, CursorManager.current.GetCursorType());
			Assert.IsType<MoveToInteractPositionAction>(first.behavior.CurrentCommandAction);
			Assert.True(Play.Until(() => first.behavior.CurrentCommandAction is InteractAction));
			Play.Run("wait 30");
			// While she interacts, a progress bar appears in the member's overhead GUI.
			Assert.Contains(Play.Screen(), l => l.Contains("Crew Member " + first.stats.Name + "/GUI Mount/Overhead GUI(Clone)/Progress/Progress Bar"));
			Assert.True(Play.Until(Naming));

			Assert.True(survivor.Entity.crewAcquisition.acquired);
			Assert.Equal(2, CrewManager.current.CrewSize);
			// Once acquired, the acquisition module's IEO object is deactivated, the huddle pose
			// ends and the survivor becomes selectable.
			Assert.False(survivor.Entity.crewAcquisition.IEO.gameObject.activeSelf);
			Assert.False(survivor.Entity.animationMod.AgentAnimator.GetBool("Huddled"));
			Assert.True(survivor.Entity.selectableMod.IsSelectable);
			// The name field opens filled with the survivor's current name. Typing and pressing
			// Return replaces it, and the portrait label then shows the new name.
			Assert.True(Play.Shows("ui InputField '" + survivor.Entity.stats.Name + "'"));
			Play.Run("click Name Field", "type Yara", "key Return", "wait 2");
			Assert.Equal("Yara", survivor.Entity.stats.Name);
			Assert.False(Naming());
			Assert.True(Play.Shows("ui Text 'Yara' 'Canvas/Portraits/Portrait(Clone)/Name'"));
			Assert.True(Play.Until(() => survivor.CurrentCommandAction is CrewIdleAction));
			Assert.Empty(Engine.Exceptions);
		}

		/// <summary>
		/// Forces four recruitments so the crew reaches five, then removes a member so the count
		/// drops to four and a marker offers a new survivor.
		/// </summary>
		[Fact]
		public void AtFiveTheMarkersDismissTheirSurvivorsAndBelowFiveTheyOfferNewOnes()
		{
			Begin();
			// The game's own forced recruiting (as for the first member), nearest survivors first.
			for (int i = 0; i < 4; i++)
			{
				// Recruits directly through ForceAcquire, without any walking, taking the nearest
				// survivor each time.
				Survivors().OrderBy(s => s.transform.position.sqrMagnitude).First().Entity.crewAcquisition.ForceAcquire();
				Assert.True(Play.Until(Naming));
				Play.Run("click Confirm");
			}
			Assert.Equal(5, CrewManager.current.CrewSize);
			Play.Run("wait 2");
			Assert.Empty(Survivors());
			Assert.Contains("Crew at max size.", Play.Log);
			// Only the five members remain as crew agents, so at five the leftover survivors are
			// gone from the scene and not merely hidden.
			Assert.Equal(5, Object.FindObjectsOfType<CrewAgentBehaviors>().Length);

			CompoundEntity lost = CrewManager.current[1];
			// A removal of 1000 health is expected to end the member, bringing the crew down to
			// four.
			lost.healthMod.RemoveHealth(1000f);
			Play.Run("wait 2");
			Assert.Equal(4, CrewManager.current.CrewSize);
			CrewAgentBehaviors offered = Assert.Single(Survivors());
			Assert.IsType<CowerAction>(offered.CurrentCommandAction);
			// The new survivor stands exactly on one of the crew spawn markers.
			Assert.Contains(Object.FindObjectsOfType<RENNOTIA.Nullpoint.Environment.Spawning.CrewSpawnMarker>(), m => m.transform.position == offered.transform.position);
			Assert.Empty(Engine.Exceptions);
		}

		/// <summary>
		/// Covers single click, shift-click, floor click, drag box and portrait clicks as ways to
		/// select.
		/// </summary>
		[Fact]
		public void ClicksDragsAndPortraitsSelectCrewMembers()
		{
			CompoundEntity[] crew = Recruits();
			Play.Run("click " + At(crew[1]));
			Assert.Equal(new[] { crew[1].selectableMod }, Selected());
			// A selected member carries a selection marker child, and only the selected member
			// shows a name label in its GUI mount.
			Assert.NotNull(crew[1].transform.Find("Selection Marker(Clone)"));
			Assert.True(Play.Shows($"ui Text '{crew[1].stats.Name}' 'Crew Member {crew[1].stats.Name}/GUI Mount"));
			Assert.False(Play.Shows($"ui Text '{crew[0].stats.Name}' 'Crew Member {crew[0].stats.Name}/GUI Mount"));

			// Holding shift while clicking adds to the selection rather than replacing it.
			Play.Run("hold LeftShift", "click " + At(crew[2]), "release LeftShift");
			Assert.Equal(new[] { crew[1].selectableMod, crew[2].selectableMod }, Selected());
			// Clicking bare floor clears the selection and removes the marker.
			Play.Run("click " + Floor);
			Assert.Empty(Selected());
			Assert.Null(crew[1].transform.Find("Selection Marker(Clone)"));
			Play.Run(BoxAround(crew));
			Assert.Equal(3, Selected().Length);

			// Clicking a portrait by its name selects that member. Shift-clicking another portrait
			// adds it, and each selected portrait shows one highlight image.
			Play.Run("click " + crew[0].stats.Name);
			Assert.Equal(new[] { crew[0].selectableMod }, Selected());
			Play.Run("hold LeftShift", "click " + crew[2].stats.Name, "release LeftShift");
			Assert.Equal(new[] { crew[0].selectableMod, crew[2].selectableMod }, Selected());
			Assert.Equal(2, Play.Screen().Count(l => l.StartsWith("ui Image 'Selected Highlight'")));
		}

		// A deploy view (shown while its member is selected) follows the selection after it was disabled and enabled again.
		[Fact]
		public void AReenabledDeployViewStillFollowsTheSelection()
		{
			CompoundEntity ada = Begin();
			// The fields are set while the view is disabled, so its first enable sees them. It is
			// then disabled and enabled once more before use.
			var view = new GameObject("Deploy View").AddComponent<DeployGUIController>();
			view.enabled = false;
			view.myCrewEntity = ada;
			// RequireDeployment is false, so the view shows on selection alone.
			view.RequireDeployment = false;
			view.LoSAngleGroup = new GameObject("Angles").transform;
			view.enabled = true;
			view.enabled = false;
			view.enabled = true;
			// Selecting the member shows the view, and clearing the selection by a floor click
			// hides it.
			Play.Run("click " + At(ada));
			Assert.True(view.IsVisible());
			Play.Run("click " + Floor);
			Assert.False(view.IsVisible());
		}

		// A member has the modules on her, fetched before or not, and not those she lacks.
		[Fact]
		public void AMemberHasTheModulesOnHer()
		{
			CompoundEntity ada = Begin();
			// Checks a module on the member, then a missing one both through GetModule, which
			// returns null, and through Has.
			Assert.True(ada.Has<HealthModule>());
			Assert.Null(ada.GetModule<PatrolModule>());
			Assert.False(ada.Has<PatrolModule>());
		}

		[Fact]
		public void ANewScenesSelectablesJoinTheRegistry()
		{
			Play.Boot("wait 1");
			Selectable unit = null;
			// The scene factory creates a Selectable while the scene loads. The lambda stores it,
			// so the test can look it up in the registry afterwards.
			Engine.RegisterScene("Units", () => unit = new GameObject("Unit").AddComponent<Selectable>());
			Engine.LoadScene("Units");
			Assert.Contains(unit, Selections.GetAllSceneSelectables());
		}

		[Fact]
		public void ShiftTogglesAndADragReplacesOrAddsToTheSelection()
		{
			CompoundEntity[] crew = Recruits();
			// A box selects all three, then shift-clicking the middle member removes it, leaving
			// members 0 and 2.
			Play.Run(BoxAround(crew), "hold LeftShift", "click " + At(crew[1]), "release LeftShift");
			Assert.Equal(new[] { crew[0].selectableMod, crew[2].selectableMod }, Selected());
			// A drag without shift replaces the selection with the boxed member.
			Play.Run(BoxAround(crew[1]));
			Assert.Equal(new[] { crew[1].selectableMod }, Selected());
			// With shift held, a drag adds its members to the current selection.
			Play.Run("click " + At(crew[0]), "hold LeftShift", BoxAround(crew[1]), "release LeftShift");
			Assert.Equal(new[] { crew[0].selectableMod, crew[1].selectableMod }, Selected());
			// After this drag over a box near (-2.5, 6.5) the selection is still two members.
			Play.Run("drag -3 7 -2 6");
			Assert.Equal(2, Selected().Length);
			// Shift-clicking the portrait of a selected member removes it from the selection.
			Play.Run("hold LeftShift", "click " + crew[1].stats.Name, "release LeftShift");
			Assert.Equal(new[] { crew[0].selectableMod }, Selected());
		}

		[Fact]
		public void AltFormsAGroupControlRecallsItAndDigitsFocusACrewSlot()
		{
			CompoundEntity[] crew = Recruits();
			// Alt with a digit stores the current selection as group 2, and the floor click then
			// clears the selection.
			Play.Run("click " + At(crew[0]), "hold LeftShift", "click " + At(crew[1]), "release LeftShift",
				"hold LeftAlt", "key Alpha2", "release LeftAlt", "click " + Floor);
			Assert.Empty(Selected());
			// Control with the same digit restores that group.
			Play.Run("hold LeftControl", "key Alpha2", "release LeftControl");
			Assert.Equal(new[] { crew[0].selectableMod, crew[1].selectableMod }, Selected());
			// A plain digit selects the member in that crew slot: key 3 gives the third member.
			Play.Run("key Alpha3");
			Assert.Equal(new[] { crew[2].selectableMod }, Selected());

			// A click on the portrait of the one selected member brings the camera to it.
			Play.Run("click " + crew[2].stats.Name, "wait 60");
			Transform cam = Camera.main.transform;
			// Where the camera's forward ray meets the ground plane y = 0: the ray parameter is -y
			// / forward.y. For example, a camera at height 10 with forward.y -0.5 looks at the
			// point 20 units along its forward ray.
			Vector3 lookAt = cam.position + cam.forward * (-cam.position.y / cam.forward.y);
			Assert.True(Vector3.Distance(lookAt, crew[2].transform.position) < 0.1f);
		}

		[Fact]
		public void GroupRecallSkipsMembersThatCannotBeSelected()
		{
			CompoundEntity[] crew = Recruits();
			// All three are stored as group 1, then clicking member 0 selects her alone.
			Play.Run(BoxAround(crew), "hold LeftAlt", "key Alpha1", "release LeftAlt", "click " + At(crew[0]));
			crew[1].healthMod.RemoveHealth(1000f);
			// After member 1 dies, recalling group 1 yields only the members that can still be
			// selected.
			Play.Run("wait 2", "hold LeftControl", "key Alpha1", "release LeftControl");
			Assert.Equal(new[] { crew[0].selectableMod, crew[2].selectableMod }, Selected());
		}

		[Fact]
		public void ARightClickMovesTheSelectionInFormationAlongAPathAroundTheWalls()
		{
			CompoundEntity[] crew = Recruits();
			Play.Run(BoxAround(crew));
			Selectable[] order = Selected();
			// The centroid of the selected members, from which the formation's facing is measured.
			Vector3 from = order.Aggregate(Vector3.zero, (s, u) => s + u.transform.position) / order.Length;
			// The right-click places one reticle for each selected unit.
			Play.Run("rclick 14 1");
			Assert.Equal(3, Play.Screen().Count(l => l.StartsWith("world 'Reticle'")));
			// The formation's nodes, turned to face the order.
			Vector3 to = new Vector3(14f, 0f, 1f);
			// The formation faces along the ground direction from the centroid to the target.
			Quaternion facing = Quaternion.LookRotation(new Vector3(to.x - from.x, 0f, to.z - from.z));
			// Node 0 sits on the target, and nodes 1 and 2 sit 1.5 behind it, to the left and
			// right. Units take nodes in selection order.
			Vector3[] nodes = { Vector3.zero, new Vector3(-1.5f, 0f, -1.5f), new Vector3(1.5f, 0f, -1.5f) };
			for (int i = 0; i < order.Length; i++)
			{
				Vector3 expected = to + facing * nodes[i];
				// The staged position is the agent's move target, compared on the ground plane
				// within 0.3.
				Vector3 staged = order[i].Entity.agent.target.position;
				Assert.True(Flat(staged - expected).magnitude < 0.3f, $"unit {i} staged at {staged}, expected {expected}");
			}
			Vector3[] targets = crew.Select(c => c.agent.target.position).ToArray();
			bool throughTheOpening = true;
			Assert.True(Play.Until(() =>
			{
				foreach (CompoundEntity c in crew)
				{
					Vector3 p = c.transform.position;
					// Never inside the Entrance's east wall or the Hall's west wall (x 7.75..8.75, beside the opening |z| < 2).
					throughTheOpening &= p.x <= 7.75f || p.x >= 8.75f || Mathf.Abs(p.z) <= 2f;
				}
				// Polling stops once every member is idle, or at the limit of 900.
				return crew.All(c => c.behavior.CurrentCommandAction is CrewIdleAction);
			}, 900));
			Assert.True(throughTheOpening);
			for (int i = 0; i < crew.Length; i++)
				Assert.True(Flat(crew[i].transform.position - targets[i]).magnitude < 0.5f);
			// Every reticle is gone once the members have arrived.
			Assert.Equal(0, Play.Screen().Count(l => l.StartsWith("world 'Reticle'")));
		}

		[Fact]
		public void AMoveToAnUnreachablePointEndsAsNearAsTheMemberGets()
		{
			CompoundEntity first = Begin();
			// The view panned over the Hall; past its closed door (x 24.5) the member walks up to the door and idles there.
			Play.Run("hold RightArrow", "wait 60", "release RightArrow");
			Assert.Equal(new List<System.Type> { typeof(MoveAction), typeof(CrewIdleAction) }, Actions(first.behavior as CrewAgentBehaviors, "rclick 30 0"));
			// The member stops close to the near side of the closed door, at about x 24.
			Assert.True(Flat(first.transform.position - new Vector3(24f, 0f, 0f)).magnitude < 0.5f);
		}

		// An avoidance agent stands until it is given a target, then walks there and tells its listeners once it arrives.
		[Fact]
		public void AnAvoidanceAgentWaitsForItsTargetAndTellsWhenItGetsThere()
		{
			Begin();
			var agent = new GameObject("Agent").AddComponent<MovableRVOAgent>();
			agent.transform.position = new Vector3(-2.5f, 0f, 2.5f);
			int reached = 0;
			// Counts TargetReached events, so the test can also check that none fires while the
			// agent has no target.
			agent.TargetReached += () => reached++;
			Play.Run("wait 60");
			Assert.Equal(new Vector3(-2.5f, 0f, 2.5f), agent.transform.position);
			Assert.Equal(0, reached);
			agent.SetTarget(new Vector3(-2.5f, 0f, 0f));
			// Setting a target lets the agent walk, and the event fires once on arrival.
			Assert.True(Play.Until(() => reached == 1, 300));
		}

		[Fact]
		public void ARightDragMovesAndDeploysFacingTheDragAndTheNextMoveUndeploysFirst()
		{
			CompoundEntity first = Begin();
			var member = (CrewAgentBehaviors)first.behavior;
			// Dragging from (-2.5, 2.5) towards (-2.5, 5.5) moves her to the drag's start, then
			// enters and holds the deploy stance.
			Assert.Equal(new List<System.Type> { typeof(MoveAction), typeof(EnterDeployAction), typeof(DeployAction) }, Actions(member, "rdrag " + Floor + " -2.5 5.5"));
			Assert.Equal(MovableAgent.MoveStateType.Deployed, first.agent.MoveState);
			Assert.True(Flat(first.transform.position - new Vector3(-2.5f, 0f, 2.5f)).magnitude < 0.5f);
			// A dot product above 0.95 means her forward is within about 18 degrees of +z, the
			// drag's direction, because cos 18° is about 0.951.
			Assert.True(Vector3.Dot(first.transform.forward, Vector3.forward) > 0.95f);
			// A plain move given while deployed first runs ExitDeployAction, then the move, and
			// ends idle.
			Assert.Equal(new List<System.Type> { typeof(ExitDeployAction), typeof(MoveAction), typeof(CrewIdleAction) }, Actions(member, "rclick -3 -2"));
			Assert.Equal(MovableAgent.MoveStateType.Idle, first.agent.MoveState);
		}

		[Fact]
		public void ARightDragFromTheSelectedUnitDeploysInPlaceAndRedeployingUndeploysFirst()
		{
			CompoundEntity first = Begin();
			var member = (CrewAgentBehaviors)first.behavior;
			Vector3 place = first.transform.position;
			string at = At(first);
			// A drag starting on her own position needs no move, so she deploys in place facing
			// the drag, which points towards -x.
			Assert.Equal(new List<System.Type> { typeof(MoveAction), typeof(EnterDeployAction), typeof(DeployAction) }, Actions(member, $"rdrag {at} {At(place.x - 3f, place.z)}"));
			Assert.True(Vector3.Distance(first.transform.position, place) < 0.3f);
			Assert.True(Vector3.Dot(first.transform.forward, new Vector3(-1f, 0f, 0f)) > 0.95f);
			// Deployed again: the move out of the stance undeploys first; entering it again is bypassed (no timer: over within the frame), so the agent reports leaving and entering.
			var deployed = new List<bool>();
			// The Deployed event reports each change of stance. The list records false on leaving
			// and true on entering.
			first.agent.Deployed += deployed.Add;
			Assert.Equal(new List<System.Type> { typeof(ExitDeployAction), typeof(MoveAction), typeof(DeployAction) },
				Actions(member, $"rdrag {at} {At(place.x, place.z + 3f)}"));
			Assert.Equal(new List<bool> { false, true }, deployed);
			// The wait gives her time to turn to the new drag direction, +z.
			Play.Run("wait 30");
			Assert.True(Vector3.Dot(first.transform.forward, Vector3.forward) > 0.95f);
		}

		[Fact]
		public void TheCursorShowsWhatTheNextClickDoes()
		{
			CompoundEntity first = Begin();
			Assert.Equal("Cursor Default", Cursor.texture.name);
			// Pointing only changes the cursor: the member stays idle until a click.
			Play.Run("point " + FirstSurvivor);
			Assert.Equal("Cursor Interact", Cursor.texture.name);
			Assert.IsType<CrewIdleAction>(first.behavior.CurrentCommandAction);
			Play.Run("point " + Floor);
			Assert.Equal("Cursor Default", Cursor.texture.name);
			Play.Run("click " + FirstSurvivor);
			Assert.IsType<MoveToInteractPositionAction>(first.behavior.CurrentCommandAction);
			// The mouse glides off the survivor before the press, so the click is on the floor (it clears the selection).
			Play.Run("click " + Floor);
			Assert.Equal(CursorManager.CursorType.Default, CursorManager.current.GetCursorType());
			Assert.Empty(Selected());
		}

		[Fact]
		public void PortraitsShowTheCrewOpenTheCrewMenuAndGoWhenAMemberDies()
		{
			CompoundEntity[] crew = Recruits();
			foreach (CompoundEntity c in crew)
				Assert.True(Play.Shows($"ui Text '{c.stats.Name}' 'Canvas/Portraits/Portrait(Clone)/Name'"));
			// Each of the three portraits shows a full health bar.
			Assert.Equal(3, Play.Screen().Count(l => l.StartsWith("ui EnergyBar 100 'Canvas/Portraits/Portrait(Clone)/Health'")));
			Play.Run("click " + At(crew[1]));
			Assert.Single(Play.Screen(), l => l.StartsWith("ui Image 'Selected Highlight'"));

			// Right-clicking a portrait opens the crew menu, with a name field for that member.
			// Close removes the menu after a wait.
			Play.Run("rclick " + crew[2].stats.Name);
			Assert.NotNull(Object.FindObjectOfType<CrewMenuGUIController>());
			Assert.True(Play.Shows("ui InputField '" + crew[2].stats.Name + "' 'Canvas/Menus/Crew Menu(Clone)"));
			Play.Run("click Close", "wait 30");
			Assert.Null(Object.FindObjectOfType<CrewMenuGUIController>());

			crew[2].healthMod.RemoveHealth(1000f);
			// After the member dies and the wait passes, only two portrait name labels remain, and
			// the dead member's name is gone from the screen.
			Play.Run("wait 130");
			Assert.Equal(2, Play.Screen().Count(l => l.StartsWith("ui Text") && l.EndsWith("'Canvas/Portraits/Portrait(Clone)/Name'")));
			Assert.False(Play.Shows($"ui Text '{crew[2].stats.Name}'"));
		}
	}
}
