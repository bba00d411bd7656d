// The user interface: the canvas with the menus (prefabs saved inactive), click blockers, portraits, the use-on icon and the leave-map button; the overhead GUI, portrait, loading-manager and move-target prefabs.
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Host;
using UnityEngine.UI;

namespace Start
{
	public static class UI
	{
		// UI building blocks: positions are screen pixels (the canvas spans the 1280x720 screen).

		public static GameObject Rect(string name, Transform parent, float x, float y, float w = 160f, float h = 40f)
		{
			// Creates the object without a parent when parent is null; the menus, portrait and
			// overhead prefabs rely on this to stand alone.
			GameObject go = Make.Go(name, parent);
			RectTransform rect = go.AddComponent<RectTransform>();
			// Sets the world position, not an anchored offset, so x and y are absolute screen
			// pixels even for children: a child passes its own screen point, not an offset from
			// its parent.
			rect.position = new Vector3(x, y, 0f);
			rect.sizeDelta = new Vector2(w, h);
			return go;
		}

		public static Text Label(string name, Transform parent, float x, float y, string text, float w = 160f, float h = 40f)
		{
			// Shares Rect's 160x40 default, so a label given the same x, y, w and h as another
			// rect covers it exactly.
			Text label = Rect(name, parent, x, y, w, h).AddComponent<Text>();
			label.text = text;
			return label;
		}

		public static Image Picture(string name, Transform parent, float x, float y, Sprite sprite = null, float size = 64f)
		{
			// Both sides use the one size argument, so pictures are always square; a null sprite
			// leaves the Image without a sprite.
			Image image = Rect(name, parent, x, y, size, size).AddComponent<Image>();
			image.sprite = sprite;
			return image;
		}

		// A button: its image takes the pointer, its label (the name) spans it.
		public static T Button<T>(string name, Transform parent, float x, float y, Object target, string method, object argument = null, float w = 160f, float h = 40f) where T : Button
		{
			GameObject go = Rect(name, parent, x, y, w, h);
			// The Image is added before the button, so the button's background is this object's
			// own Image.
			go.AddComponent<Image>();
			T button = go.AddComponent<T>();
			// With a null target no listener is added, and the button does nothing until one is
			// wired later. The argument goes to the persistent listener, so one method can serve
			// several buttons: the Options and Back buttons pass true and false to ShowOptions.
			if (target != null)
				button.onClick.AddPersistentListener(target, method, argument);
			// The child label takes the button's own name as its text and repeats its centre and
			// size, so the caption fills the button.
			Label("Text", go.transform, x, y, name, w, h);
			return button;
		}

		/// <summary>
		/// A shorthand for the plain Button type. Callers that need a subclass, such as a
		/// right-click button, use the generic form.
		/// </summary>
		public static Button Button(string name, Transform parent, float x, float y, Object target, string method, object argument = null, float w = 160f, float h = 40f) => Button<Button>(name, parent, x, y, target, method, argument, w, h);

		public static EnergyBar Bar(string name, Transform parent, float x, float y)
		{
			EnergyBar bar = Rect(name, parent, x, y, 100f, 10f).AddComponent<EnergyBar>();
			// Sets the current value to the maximum, so each new bar starts full.
			bar.valueCurrent = bar.valueMax;
			return bar;
		}

		public static RuntimeAnimatorController MenuAnimator(string trigger)
		{
			var c = new RuntimeAnimatorController("Menu");
			c.AddParameter(trigger, AnimatorControllerParameterType.Trigger);
			RuntimeAnimatorController.Layer layer = c.AddLayer("Base Layer");
			// State order matters: the start and pause menus reach Open as states[0] and Close as
			// states[1]. Open is the only state created with the extra true argument, and both
			// last 0.5 seconds.
			RuntimeAnimatorController.State open = layer.AddState("Open", 0.5f, true);
			RuntimeAnimatorController.State close = layer.AddState("Close", 0.5f);
			// The only transition goes from Open to Close when the trigger fires. Nothing leads
			// back, so a closed menu reopens only through a fresh instance or by resetting its
			// animator.
			open.AddTransition(close).AddCondition(AnimatorConditionMode.If, 0f, trigger);
			return c;
		}

		static GameObject Menu<T>(string name, out T controller) where T : MenuGUIController
		{
			GameObject go = Rect(name, null, 640f, 360f, 600f, 400f);
			// The object is turned off before the controller is added, so the stored prefab is
			// inactive and the controller's Awake does not run on the template.
			go.SetActive(false);
			controller = go.AddComponent<T>();
			return go;
		}

		// The scene's canvas.

		public static void Build(out MenuGUIManager menus, out GUIPortraitManager portraits, out UseOnIcon useOnIcon)
		{
			// Both prefabs are registered under these paths before any object is built, so later
			// lookups by path find them.
			Engine.RegisterResource("Prefabs/Core/Loading Manager", LoadingManagerPrefab());
			Engine.RegisterResource("AgentMoveTarget", MoveTargetPrefab());

			GameObject canvas = Rect("Canvas", null, 0f, 0f, 1280f, 720f);
			canvas.AddComponent<Canvas>();
			canvas.AddComponent<GraphicRaycaster>();

			// The portraits side by side along the bottom of the screen.
			GameObject portraitBar = Rect("Portraits", canvas.transform, 640f, 80f, 1280f, 120f);
			// The layout group sets each portrait's place in the bar, so the 120,80 baked into the
			// portrait prefab matters only until the portrait is parented here.
			portraitBar.AddComponent<HorizontalLayoutGroup>().spacing = 10f;
			portraits = canvas.AddComponent<GUIPortraitManager>();
			portraits.PortraitContainer = portraitBar;
			portraits.PortraitPrefab = PortraitPrefab();

			Rect("Drag Anchor", canvas.transform, 0f, 0f).AddComponent<DragAnchor>();

			GameObject leaveMap = Rect("Leave Map", canvas.transform, 1180f, 680f);
			// The leave-map controller sits on the parent object, and the child button calls its
			// EndExperience. Both use the same screen point, 1180,680, near the top-right corner.
			Button("Leave Map Button", leaveMap.transform, 1180f, 680f, leaveMap.AddComponent<LeaveMapButtonController>(), "EndExperience");

			useOnIcon = Rect("Use On Icon", canvas.transform, 640f, 360f).AddComponent<UseOnIcon>();
			useOnIcon.image = useOnIcon.gameObject.AddComponent<Image>();
			// Both the image and the component start disabled, so the icon is hidden and idle
			// until something enables it.
			useOnIcon.image.enabled = false;
			useOnIcon.enabled = false;

			GameObject menuRoot = Rect("Menus", canvas.transform, 0f, 0f, 1280f, 720f);
			menus = menuRoot.AddComponent<MenuGUIManager>();
			GameObject pauseBlocker = Blocker("Pause Blocker", canvas.transform, menus, "TryExitPauseBlockerMenu");
			GameObject portraitBlocker = Blocker("Portrait Blocker", canvas.transform, menus, "TryExitPortraitBlockerMenu");
			// The blockers are created after Menus, so without this move they would be drawn over
			// the menus and catch every click meant for them. Moving Menus to the last child draws
			// the menus on top.
			menuRoot.transform.SetSiblingIndex(canvas.transform.childCount - 1);
			// Each blocker is paired with the ClickBlockerLayer that focus menus name as their
			// focusLayer: the pause menu uses Pause, and the crew and item menus use Portrait.
			menus.Set("ClickBlockers", new[]
			{
				new ClickBlockerData { layer = ClickBlockerLayer.Pause, blocker = pauseBlocker },
				new ClickBlockerData { layer = ClickBlockerLayer.Portrait, blocker = portraitBlocker },
			});

			// The menu prefabs are built inside the asset scope, as the portrait, loading-manager
			// and move-target prefabs are.
			using (Engine.AssetScope())
			{
				menus.StartMenuPrefab = StartMenu();
				menus.ResetMenuPrefab = EndMenu<ResetMenuController>("Reset Menu", "All of the crew are lost.");
				menus.SuccessMenuPrefab = EndMenu<SuccessMenuController>("Success Menu", "The crew got away.");
				menus.ItemMenuPrefab = ItemMenu();
				// The crew, new-survivor and pause menus go through Set with field names, while
				// the other menus use public properties.
				menus.Set("_crewMenuPrefab", CrewMenu());
				menus.Set("NewSurvivorMenuPrefab", NewSurvivorMenu());
				menus.Set("PauseMenuPrefab", PauseMenu());
			}
		}

		// A see-through button over the whole screen, drawn behind the menus: a click that misses its menu dismisses it.
		static GameObject Blocker(string name, Transform canvas, MenuGUIManager menus, string method)
		{
			GameObject go = Rect(name, canvas, 640f, 360f, 1280f, 720f);
			// Only the colour is transparent, so the Image still receives raycasts and the
			// full-screen button below catches clicks that land outside any menu.
			go.AddComponent<Image>().color = Color.clear;
			go.AddComponent<Button>().onClick.AddPersistentListener(menus, method);
			return go;
		}

		static GameObject StartMenu()
		{
			GameObject go = Menu("Start Menu", out StartMenuController start);
			// The CanvasGroup must exist before the animator's curves play, because they animate
			// its alpha and blocksRaycasts.
			go.AddComponent<CanvasGroup>();
			go.Add<Animator>(a =>
			{
				// Closing fades the menu out (it is turned off a few seconds later): it no longer shows or takes the pointer.
				RuntimeAnimatorController controller = MenuAnimator("CloseTrigger");
				// states[1] is the Close state from MenuAnimator. Both properties are held at 0
				// for the state's 0.5 seconds.
				foreach (string property in new[] { "alpha", "blocksRaycasts" })
					controller.layers[0].states[1].clip.SetCurve("", typeof(CanvasGroup), property, AnimationCurve.Constant(0f, 0.5f, 0f));
				a.runtimeAnimatorController = controller;
			});
			Label("Title", go.transform, 640f, 420f, "Nullpoint");
			Button("Begin", go.transform, 640f, 300f, start, "BeginExperience");
			// The LaunchUrl component sits on the menu object itself and is the target of this
			// button's Launch call.
			Button("Website", go.transform, 640f, 240f, go.Add<LaunchUrl>(l => l.Url = "https://example.com/"), "Launch");
			start.ButtonSFX = Make.Clip("Button Click");
			return go;
		}

		static GameObject EndMenu<T>(string name, string message) where T : MenuGUIController
		{
			GameObject go = Menu(name, out T controller);
			Label("Message", go.transform, 640f, 400f, message);
			// The end menus differ only in their controller type and message. Restart calls
			// ResetExperience on whichever controller T is.
			Button("Restart", go.transform, 640f, 300f, controller, "ResetExperience");
			return go;
		}

		static SurvivorDetailUI SurvivorDetail(Transform parent, bool editableName)
		{
			GameObject go = Rect("Survivor Detail", parent, 640f, 360f, 500f, 300f);
			SurvivorDetailUI detail = go.AddComponent<SurvivorDetailUI>();
			GameObject field = Rect("Name Field", go.transform, 640f, 480f, 300f, 40f);
			field.AddComponent<Image>();
			InputField input = field.AddComponent<InputField>();
			// The same detail panel is editable for a newcomer and read-only in the crew menu.
			// Every change to the text calls SetName on the detail.
			input.interactable = editableName;
			input.onValueChanged.AddPersistentListener(detail, "SetName");
			// The "Name Required" label is stored as the detail's _nameValid object.
			GameObject nameValid = Label("Name Required", go.transform, 640f, 450f, "A name is required.").gameObject;
			// Set returns the detail, which lets the private fields be chained. Level, perks and
			// quirks start empty.
			detail.Set("_portrait", Picture("Portrait", go.transform, 480f, 400f))
				.Set("_input", input)
				.Set("_nameValid", nameValid)
				.Set("_level", Label("Level", go.transform, 640f, 420f, ""))
				.Set("_perks", Label("Perks", go.transform, 560f, 320f, ""))
				.Set("_quirks", Label("Quirks", go.transform, 720f, 320f, ""));
			return detail;
		}

		static GameObject NewSurvivorMenu()
		{
			GameObject go = Menu("New Survivor Menu", out NewSurvivorGUIController menu);
			menu.BeginWithNameSelected = true;
			Label("Title", go.transform, 640f, 540f, "A survivor joins the crew");
			SurvivorDetailUI detail = SurvivorDetail(go.transform, true);
			Button confirm = Button("Confirm", go.transform, 640f, 200f, menu, "Confirm");
			// The detail's SurvivorNameValid event calls OnSurvivorNameValid on the menu, which
			// also holds the Confirm button as _confirm.
			detail.SurvivorNameValid.AddPersistentListener(menu, "OnSurvivorNameValid");
			menu.Set("_survivorDetailUI", detail).Set("_confirm", confirm);
			return go;
		}

		static GameObject CrewMenu()
		{
			GameObject go = Menu("Crew Menu", out CrewMenuGUIController menu);
			menu.IsFocusMenu = true;
			// Portrait focus pairs this menu with the portrait blocker, so a click beside it goes
			// to TryExitPortraitBlockerMenu.
			menu.focusLayer = ClickBlockerLayer.Portrait;
			menu.Set("_survivorDetailUI", SurvivorDetail(go.transform, false))
				.Set("_crewViewer", Make.Go("Crew Viewer", go.transform).transform);
			Button("Close", go.transform, 640f, 200f, menu, "Dismiss");
			return go;
		}

		static GameObject PauseMenu()
		{
			GameObject go = Menu("Pause Menu", out PauseMenuController pause);
			pause.IsFocusMenu = true;
			pause.focusLayer = ClickBlockerLayer.Pause;
			Animator animator = go.Add<Animator>(a =>
			{
				// Unscaled time keeps the open and close animations running while the game's time
				// scale is zero, such as during a pause.
				a.updateMode = AnimatorUpdateMode.UnscaledTime;
				RuntimeAnimatorController controller = MenuAnimator("Close");
				// Opening makes the menu's buttons interactable; the close animation turns the menu off when it ends.
				controller.layers[0].states[0].clip.SetCurve("", typeof(CanvasGroup), "interactable", AnimationCurve.Constant(0f, 0.5f, 1f));
				// The event fires at 0.5 seconds, the end of the 0.5-second Close state, so
				// Dismiss runs only after the close animation finishes.
				controller.layers[0].states[1].clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "Dismiss" });
				a.runtimeAnimatorController = controller;
			});
			CanvasGroup group = go.AddComponent<CanvasGroup>();
			GameObject main = Rect("Main Panel", go.transform, 640f, 360f, 300f, 300f);
			Button("Resume", main.transform, 640f, 460f, pause, "Close");
			Button("Options", main.transform, 640f, 400f, pause, "ShowOptions", true);
			Button("Restart", main.transform, 640f, 340f, pause, "Restart");
			Button("Quit", main.transform, 640f, 280f, pause, "Quit");
			// The options panel shares the main panel's centre and size, 640,360 at 300x300.
			// ShowOptions(true) and ShowOptions(false) switch between them.
			GameObject options = Rect("Options Panel", go.transform, 640f, 360f, 300f, 300f);
			Label("Volume Label", options.transform, 560f, 420f, "Volume");
			GameObject track = Rect("Volume", options.transform, 640f, 420f, 200f, 20f);
			track.AddComponent<Image>();
			Slider volume = track.AddComponent<Slider>();
			volume.onValueChanged.AddPersistentListener(pause, "SetVolume");
			Button("Back", options.transform, 640f, 340f, pause, "ShowOptions", false);
			pause.Set("_animator", animator).Set("_canvasGroup", group).Set("_mainPanel", main).Set("_optionsPanel", options).Set("_volumeSlider", volume);
			return go;
		}

		static GameObject ItemMenu()
		{
			GameObject go = Menu("Item Menu", out ItemMenuGUIController menu);
			menu.IsFocusMenu = true;
			menu.focusLayer = ClickBlockerLayer.Portrait;
			// The menu opens at the slot (the menu's place): its column stands above the slot.
			GameObject layout = Rect("Layout", go.transform, 640f, 480f, 300f, 200f);
			menu.ItemGraphic = Picture("Item Graphic", layout.transform, 640f, 540f);
			menu.ItemName = Label("Item Name", layout.transform, 640f, 500f, "", 160f, 20f);
			menu.ItemFlavor = Label("Item Flavor", layout.transform, 640f, 475f, "", 300f, 20f);
			menu.UseButton = Button("Use", layout.transform, 640f, 450f, menu, "UseAction", null, 120f, 20f);
			menu.ReloadButton = Button("Reload", layout.transform, 640f, 425f, menu, "ReloadAction", null, 120f, 20f);
			menu.DropButton = Button("Drop", layout.transform, 640f, 400f, menu, "DropAction", null, 120f, 20f);
			menu.LayoutGroup = layout.GetComponent<RectTransform>();
			// Both highlights are 40x40, the size of an inventory slot.
			menu.ItemSlotHighlight = Rect("Item Slot Highlight", go.transform, 640f, 360f, 40f, 40f).GetComponent<RectTransform>();
			menu.WeaponSlotHighlight = Rect("Weapon Slot Highlight", go.transform, 640f, 360f, 40f, 40f).GetComponent<RectTransform>();
			return go;
		}

		// Prefabs.

		// A portrait (240x120): face, name, health and bleeding, ammo and durability, the fire toggle, and the inventory row below.
		static GameObject PortraitPrefab()
		{
			using (Engine.AssetScope())
			{
				GameObject go = Rect("Portrait", null, 120f, 80f, 240f, 120f);
				PortraitController portrait = go.AddComponent<PortraitController>();
				RightClickButton button = go.AddComponent<RightClickButton>();
				button.onClick.AddPersistentListener(portrait, "ContextClickPortrait");
				// The right-click event starts as a new, empty ButtonClickedEvent, so the
				// reflection read on the next line finds a non-null event to add OpenCrewMenu to.
				button.Set("m_OnRightClick", new Button.ButtonClickedEvent());
				((UnityEvent)button.GetType().GetField("m_OnRightClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(button)).AddPersistentListener(portrait, "OpenCrewMenu");
				go.AddComponent<PortraitDropHandler>();
				portrait.AllowOpenCrewMenu = true;
				portrait.Name = Label("Name", go.transform, 130f, 130f, "", 120f, 20f);
				// The face, the selected highlight and the splat share the point 40,100, so they
				// stack.
				portrait.Portrait = Picture("Face", go.transform, 40f, 100f);
				portrait.Health = Bar("Health", go.transform, 130f, 110f);
				portrait.SelectedHighlight = Picture("Selected", go.transform, 40f, 100f, Make.Sprite("Selected Highlight")).gameObject;
				portrait.SelectedHighlight.SetActive(false);
				portrait.BleedingIconGroup = Rect("Bleeding", go.transform, 225f, 130f, 20f, 20f);
				portrait.BleedingIcon = Picture("Bleeding Icon", portrait.BleedingIconGroup.transform, 225f, 130f, Make.Sprite("Bleeding Icon"), 20f);
				portrait.MoveBleedingIcon = Picture("Move Bleeding Icon", portrait.BleedingIconGroup.transform, 225f, 130f, Make.Sprite("Move Bleeding Icon"), 20f);
				portrait.AmmoGroup = Rect("Ammo", go.transform, 115f, 90f, 70f, 20f);
				portrait.AmmoType = Picture("Ammo Type", portrait.AmmoGroup.transform, 95f, 90f, null, 20f);
				portrait.Ammo = Label("Ammo Count", portrait.AmmoGroup.transform, 130f, 90f, "", 40f, 20f);
				portrait.DurabilityGroup = Rect("Durability", go.transform, 130f, 75f, 100f, 10f);
				portrait.DurabilityBar = Bar("Durability Bar", portrait.DurabilityGroup.transform, 130f, 75f);
				portrait.FireToggle_Standing = Button("Fire At Will", go.transform, 205f, 90f, portrait, "ToggleWeaponsFree", null, 60f, 20f).gameObject;
				portrait.FireToggle_Deployed = Button("Fire At Will Deployed", go.transform, 205f, 90f, portrait, "ToggleWeaponsFreeDeployed", null, 60f, 20f).gameObject;
				// The two fire toggles share a spot. Only the standing one starts active, and the
				// deployed one starts hidden.
				portrait.FireToggle_Deployed.SetActive(false);
				portrait.SplatGraphic = Picture("Splat", go.transform, 40f, 100f);
				portrait.inventoryGUI = Inventory(go.transform);
				return go;
			}
		}

		// Four 40x40 slots in a row along the portrait's bottom.
		static InventoryGUI Inventory(Transform parent)
		{
			// The row is 190 wide, centred at 105, so it spans 10 to 200. The slots line up with
			// it exactly: slot 0 spans 10 to 50, slot 3 spans 160 to 200.
			GameObject go = Rect("Inventory", parent, 105f, 40f, 190f, 40f);
			InventoryGUI inventory = go.AddComponent<InventoryGUI>();
			inventory.ItemSlots = new InventorySlotGUI[4];
			for (int i = 0; i < inventory.ItemSlots.Length; i++)
			{
				// Slots are 40 wide with 10-pixel gaps: x is 30, 80, 130 and 180 for i from 0 to
				// 3.
				float x = 30f + 50f * i;
				// One-word names, so commands can drag them: WeaponSlot/Weapon, Slot1/Item1, ...
				GameObject slotGo = Rect(i == 0 ? "WeaponSlot" : "Slot" + i, go.transform, x, 40f, 40f, 40f);
				slotGo.AddComponent<Image>();
				InventorySlotGUI slot = slotGo.AddComponent<InventorySlotGUI>();
				slot.IconRoot = Rect("Icon Root", slotGo.transform, x, 40f, 40f, 40f);
				slot.ItemIcon = Picture("Icon", slot.IconRoot.transform, x, 40f, null, 36f);
				// The count sits 12 pixels right of and 12 below the slot's centre, in its
				// lower-right corner.
				slot.ItemCount = Label("Count", slot.IconRoot.transform, x + 12f, 28f, "", 16f, 16f);
				// Clicking the item button calls RequestItemMenuOpen on its slot. The item GUI and
				// Draggable are added to this same button object.
				Button item = Button(i == 0 ? "Weapon" : "Item" + i, slot.IconRoot.transform, x, 40f, slot, "RequestItemMenuOpen", null, 40f, 40f);
				slot.itemGUI = item.gameObject.AddComponent<InventoryItemGUI>();
				slot.itemGUI.Slot = slot;
				item.gameObject.AddComponent<Draggable>();
				// The slot and the inventory hold references to each other, and ItemSlots[i] keeps
				// the row's left-to-right order.
				slot.inventoryGUI = inventory;
				inventory.ItemSlots[i] = slot;
			}
			return inventory;
		}

		public static GameObject OverheadGUI()
		{
			using (Engine.AssetScope())
			{
				// A world-space canvas that follows the member.
				GameObject go = Make.Go("Overhead GUI");
				// Every child is built at 0,0 in this world-space canvas.
				go.AddComponent<Canvas>();
				GUIController gui = go.AddComponent<GUIController>();
				gui.Name = Label("Name", go.transform, 0f, 0f, "");
				gui.HealthContainer = Make.Go("Health", go.transform);
				gui.HealthBar = Bar("Health Bar", gui.HealthContainer.transform, 0f, 0f);
				gui.DamageText = Label("Damage", gui.HealthContainer.transform, 0f, 0f, "");
				gui.BleedingIconGroup = Make.Go("Bleeding", go.transform);
				gui.BleedingIcon = Picture("Bleeding Icon", gui.BleedingIconGroup.transform, 0f, 0f, Make.Sprite("Bleeding Icon"));
				gui.MoveBleedingIcon = Picture("Move Bleeding Icon", gui.BleedingIconGroup.transform, 0f, 0f, Make.Sprite("Move Bleeding Icon"));
				gui.ProgressContainer = Make.Go("Progress", go.transform);
				gui.ProgressBar = Bar("Progress Bar", gui.ProgressContainer.transform, 0f, 0f);
				gui.ProgressAction = Label("Progress Action", gui.ProgressContainer.transform, 0f, 0f, "");
				return go;
			}
		}

		// The floating name over a pickup, shown while the crew sees it.
		public static GameObject PickupLabel()
		{
			GameObject go = Make.Go("Pickup Label");
			go.AddComponent<Canvas>();
			var c = new RuntimeAnimatorController("Pickup Label");
			// Both triggers are parameters of the animator controller that drives
			// VisibilityToggle.
			c.AddParameter("ResetFadeIn", AnimatorControllerParameterType.Trigger);
			c.AddParameter("NotVisible", AnimatorControllerParameterType.Trigger);
			go.Add<PickupGUIController>(p =>
			{
				p.DisplayText = UI.Label("Item Label", go.transform, 0f, 0f, "");
				p.VisibilityToggle = go.Add<Animator>(a => a.runtimeAnimatorController = c);
				p.MouseOverElements = Make.Go("Mouse Over", go.transform);
			});
			return go;
		}

		static GameObject LoadingManagerPrefab()
		{
			using (Engine.AssetScope())
			{
				GameObject go = Make.Go("Loading Manager");
				go.AddComponent<Canvas>();
				LoadingManager loading = go.AddComponent<LoadingManager>();
				// The full-screen visual holds the label and the bar, and the manager gets it as
				// _loadingVisual.
				GameObject visual = Rect("Loading Visual", go.transform, 640f, 360f, 1280f, 720f);
				Label("Loading", visual.transform, 640f, 380f, "Loading");
				Slider bar = Rect("Loading Bar", visual.transform, 640f, 340f, 400f, 20f).AddComponent<Slider>();
				// The bar is not interactable, so it only shows progress and does not take the
				// pointer.
				bar.interactable = false;
				loading.Set("_loadingVisual", visual).Set("_loadingProgress", bar);
				return go;
			}
		}

		static GameObject MoveTargetPrefab()
		{
			using (Engine.AssetScope())
			{
				// Move Target is the layer of the target instance. Its reticle and direction
				// visuals are child objects, each with its own MeshRenderer.
				GameObject go = Make.Go("Agent Move Target", null, Layer.MoveTarget);
				TargetReticleController reticle = go.AddComponent<TargetReticleController>();
				reticle.PrimaryVisual = Make.Go("Reticle", go.transform);
				reticle.PrimaryVisual.AddComponent<MeshRenderer>();
				reticle.DirectionalVisual = Make.Go("Direction", go.transform);
				reticle.DirectionalVisual.AddComponent<MeshRenderer>();
				return go;
			}
		}
	}
}
