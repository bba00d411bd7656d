using System.Globalization;
using System.Linq;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Environment.Spawning;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using Xunit;
using Items = Start.Items;

namespace Tests
{
	// Issue 6 (inventory and items), through the start's scene and commands.
	public class ItemsTests
	{
		static bool Naming() => Object.FindObjectOfType<NewSurvivorGUIController>() != null;
		static bool ItemMenuOpen() => Object.FindObjectOfType<ItemMenuGUIController>() != null;
		static string At(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.z);
		static CrewAgentBehaviors Behavior(CompoundEntity member) => (CrewAgentBehaviors)member.behavior;
		static InventorySlot Slot(CompoundEntity member, int id) => member.inventory.GetSlotById(id);

		// The first member joins, named Ada.
		static CompoundEntity Begin()
		{
			Play.Boot("wait 100", "click Begin");
			Assert.True(Play.Until(Naming));
			Play.Run("click Name Field", "type Ada", "key Return");
			return CrewManager.current.initialCrewMember;
		}

		// The active pickup standing at a world point.
		static PickupIEO PickupAt(Vector3 p) => Object.FindObjectsOfType<PickupIEO>().First(x => x.root.activeSelf && Vector2.Distance(new Vector2(x.transform.position.x, x.transform.position.z), new Vector2(p.x, p.z)) < 0.1f);

		static void Give(CompoundEntity member, ItemState state) => Assert.True(member.inventory.AddItem(state, null, false, out _));

		// The survivor nearest the entrance joins the crew as the start menu has the first one join (CrewAcquisitionModule.ForceAcquire), named Dana.
		static CompoundEntity Recruit()
		{
			CompoundEntity survivor = Object.FindObjectsOfType<CompoundEntity>().Where(c => c.crewAcquisition != null && !c.crewAcquisition.acquired).OrderBy(c => c.transform.position.magnitude).First();
			survivor.crewAcquisition.ForceAcquire();
			Assert.True(Play.Until(Naming));
			Play.Run("click Name Field", "type Dana", "key Return");
			return survivor;
		}

		// The command action a member runs now and those chained after it.
		static System.Type[] Plan(CompoundEntity member)
		{
			CommandAction current = Behavior(member).CurrentCommandAction;
			return new[] { current.GetType() }.Concat(current.Cast<CommandAction>().Select(a => a.GetType())).ToArray();
		}

		[Fact]
		public void ClickingAPickupWalksThereAndTakesWhatItHolds()
		{
			CompoundEntity ada = Begin();
			// With the weapon slot free (her rifle dragged to the last slot), the rifle lying there is equipped as picked up.
			Play.Run("drag Ada/Weapon Ada/Slot3");
			Assert.Null(ada.weaponMod.Weapon);
			PickupIEO rifle = PickupAt(Items.EntranceRifle);
			int rounds = rifle.GetComponent<WeaponController>().Ammo;
			Assert.InRange(rounds, 2, 6);
			Play.Run("click " + At(Items.EntranceRifle));
			Assert.Equal(new[] { typeof(MoveToInteractPositionAction), typeof(PickupAction) }, Plan(ada));
			Assert.True(Play.Until(() => !rifle.root.activeSelf));
			Assert.Same(Start.Weapons.Rifle, ada.weaponMod.Weapon.Item);
			Assert.Equal(rounds, ada.weaponMod.Weapon.Ammo);
			// A stack lands in the first free slot; the portrait counts it.
			var ammo = (ConsumablePickupIEO)PickupAt(Items.EntranceAmmo);
			int amount = ammo.Amount;
			Assert.InRange(amount, 4, 10);
			Play.Run("click " + At(Items.EntranceAmmo));
			Assert.True(Play.Until(() => !ammo.root.activeSelf));
			Assert.Same(Items.Ammo, Slot(ada, 1).Item);
			Assert.Equal(amount, Slot(ada, 1).Amount);
			Assert.True(Play.Shows("ui Text '" + amount + "' 'Canvas/Portraits/Portrait(Clone)/Inventory/Slot1/"));
			Assert.True(Play.Shows("ui Text '" + rounds + " / " + amount + "'"));
		}

		[Fact]
		public void StacksFillUpAndAPickupKeepsWhatDoesNotFit()
		{
			CompoundEntity ada = Begin();
			// A state is cut down to the slot's capacity (12); adds fill the emptiest stack of the item first.
			var full = new ConsumableItemState(Items.Ammo, 20);
			Assert.Equal(12, full.Amount);
			Give(ada, full);
			Give(ada, new ConsumableItemState(Items.Medkit, 1));
			Give(ada, new ConsumableItemState(Items.Ammo, 9));
			Give(ada, new ConsumableItemState(Items.Ammo, 1));
			Assert.Equal(new[] { 12, 1, 10 }, new[] { 1, 2, 3 }.Select(i => Slot(ada, i).Amount));
			// No slot is free: the pickup tops the stack up and keeps the rest.
			var pickup = (ConsumablePickupIEO)PickupAt(Items.EntranceAmmo);
			((IRandomizable<int>)pickup).Randomize(5);
			Assert.True(pickup.Interact(ada));
			Assert.Equal(12, Slot(ada, 3).Amount);
			Assert.Equal(3, pickup.Amount);
			Assert.True(pickup.root.activeSelf);
			// With every stack full nothing is taken.
			Assert.False(ada.inventory.AddItem(new ConsumableItemState(Items.Ammo, 3), null, false, out bool took));
			Assert.False(took);
		}

		[Fact]
		public void ClickingAnItemOpensTheItemMenuUntilItsSlotChanges()
		{
			CompoundEntity ada = Begin();
			Give(ada, new ConsumableItemState(Items.Medkit, 2));
			Play.Run("click Ada/Item1");
			Assert.True(ItemMenuOpen());
			string[] screen = Play.Screen();
			Assert.Contains(screen, l => l.StartsWith("ui Text 'Medkit' 'Canvas/Menus/Item Menu(Clone)"));
			Assert.Contains(screen, l => l.StartsWith("ui Button 'Use'"));
			Assert.Contains(screen, l => l.StartsWith("ui Button 'Drop'"));
			Assert.DoesNotContain(screen, l => l.StartsWith("ui Button 'Reload'"));
			// Its click blocker covers the screen behind it: a drag from the slot meets the blocker, which dismisses the menu.
			Play.Run("drag Ada/Item1 Ada/Slot2");
			Assert.Same(Items.Medkit, Slot(ada, 1).Item);
			Assert.False(ItemMenuOpen());
			Assert.False(Play.Shows("Portrait Blocker"));
			Play.Run("click Ada/Item1");
			Assert.True(ItemMenuOpen());
			ada.inventory.Swap(1, 2);
			Assert.False(ItemMenuOpen());
			// A menu without a layout group opens as well.
			GameObject prefab = MenuGUIManager.current.ItemMenuPrefab;
			prefab.SetActive(false);
			ItemMenuGUIController bare = Object.Instantiate(prefab).GetComponent<ItemMenuGUIController>();
			prefab.SetActive(true);
			bare.LayoutGroup = null;
			bare.Activate(Vector3.zero, ada, Slot(ada, 2));
			Assert.True(bare.isActiveAndEnabled);
		}

		[Fact]
		public void TheReloadButtonLoadsTheClipFromCarriedAmmoOverTheReloadTime()
		{
			CompoundEntity ada = Begin();
			WeaponController rifle = ada.weaponMod.Weapon;
			int clip = rifle.Item.ClipSize, frames = (int)(rifle.Item.ClipReloadTime * 60f);
			((IRandomizable<int>)rifle).Randomize(1);
			Give(ada, new ConsumableItemState(Items.Ammo, 10));
			Play.Run("click Ada/Weapon");
			Assert.True(Play.Shows("ui Button 'Reload'"));
			Assert.False(Play.Shows("ui Button 'Use'"));
			Play.Run("click Reload");
			Assert.False(ItemMenuOpen());
			Assert.IsType<ReloadAction>(Behavior(ada).CurrentCommandAction);
			Assert.True(Play.Shows("ui Text '1 / 10'"));
			Play.Run("wait " + (frames - 10));
			Assert.Equal(1, rifle.Ammo);
			int reloads = 0;
			ada.weaponMod.ReloadComplete += () => reloads++;
			Assert.True(Play.Until(() => rifle.Ammo == clip, 20));
			Play.Run("wait 2");
			Assert.Equal(1, reloads);
			Assert.Equal(11 - clip, Slot(ada, 1).Amount);
			Assert.True(Play.Shows("ui Text '" + clip + " / " + (11 - clip) + "'"));
		}

		[Fact]
		public void AReloadNeedsCarriedAmmoAndAnEmptyClipLoadsAmmoAsItIsPickedUp()
		{
			CompoundEntity ada = Begin();
			WeaponController rifle = ada.weaponMod.Weapon;
			((IRandomizable<int>)rifle).Randomize(0);
			// No ammo: the Reload button starts nothing and the menu stays open.
			Play.Run("click Ada/Weapon", "click Reload");
			Assert.True(ItemMenuOpen());
			Assert.False(rifle.Reloading);
			Assert.IsType<CrewIdleAction>(Behavior(ada).CurrentCommandAction);
			// Ammo picked up with the clip empty is loaded right after the pickup, as much as there is.
			Play.Run("click Portrait Blocker");
			var ammo = (ConsumablePickupIEO)PickupAt(Items.EntranceAmmo);
			((IRandomizable<int>)ammo).Randomize(4);
			Play.Run("click " + At(Items.EntranceAmmo));
			Assert.True(Play.Until(() => Behavior(ada).CurrentCommandAction is ReloadAction));
			Assert.True(Play.Until(() => rifle.Ammo == 4));
			Assert.Null(Slot(ada, 1).Item);
			// Deployed, the reload is the deployed one.
			((IRandomizable<int>)rifle).Randomize(2);
			Give(ada, new ConsumableItemState(Items.Ammo, 3));
			Vector3 at = ada.transform.position;
			Play.Run("rdrag " + At(at) + " " + At(at + Vector3.right * 3f));
			Assert.True(Play.Until(() => ada.agent.MoveState == RENNOTIA.Nullpoint.Modules.MovableAgent.MoveStateType.Deployed));
			Play.Run("click Ada/Weapon", "click Reload");
			Assert.IsType<DeployedReloadAction>(Behavior(ada).CurrentCommandAction);
			Assert.True(Play.Until(() => rifle.Ammo == 5));
		}

		[Fact]
		public void TheWeaponSlotEquipsWhatIsDraggedInAndTakesNoOtherItem()
		{
			CompoundEntity ada = Begin();
			Play.Run("drag Ada/Weapon Ada/Slot2");
			Assert.Null(ada.weaponMod.Weapon);
			Assert.False(Play.Shows("Ammo Count"));
			Give(ada, new ConsumableItemState(Items.Medkit, 1));
			// A medkit does not go into the weapon slot.
			Play.Run("drag Ada/Item1 Ada/WeaponSlot");
			Assert.Null(Slot(ada, 0).Item);
			Play.Run("drag Ada/Item2 Ada/WeaponSlot");
			Assert.Same(Start.Weapons.Rifle, ada.weaponMod.Weapon.Item);
			Assert.Null(Slot(ada, 2).Item);
			// Dropped onto the armed slot, ammo is loaded into the weapon and stays in its slot.
			((IRandomizable<int>)ada.weaponMod.Weapon).Randomize(3);
			Give(ada, new ConsumableItemState(Items.Ammo, 5));
			Play.Run("drag Ada/Item2 Ada/WeaponSlot");
			Assert.IsType<ReloadAction>(Behavior(ada).CurrentCommandAction);
			Assert.True(Play.Until(() => ada.weaponMod.Weapon.Ammo == ada.weaponMod.Weapon.Item.ClipSize));
			Assert.Same(Items.Ammo, Slot(ada, 2).Item);
		}

		[Fact]
		public void AMedkitHealsItsUserOrAnotherMemberWhoseClickItWaitsFor()
		{
			CompoundEntity ada = Begin();
			CompoundEntity dana = Recruit();
			Give(ada, new ConsumableItemState(Items.Medkit, 3));
			ada.healthMod.RemoveHealth(4f);
			dana.healthMod.RemoveHealth(4f);
			// Use on oneself: the use-on icon waits for a click on a member; the heal comes after the use time.
			Play.Run("click Ada/Item1", "click Use");
			Assert.True(CrewInputController.current.useOnIcon.enabled);
			Play.Run("click Ada");
			Assert.False(CrewInputController.current.useOnIcon.enabled);
			Assert.IsType<ApplyMedkitAction>(Behavior(ada).CurrentCommandAction);
			Play.Run("wait 100");
			Assert.True(ada.healthMod.CurrentHealth() <= 6f);
			Assert.True(Play.Until(() => ada.healthMod.CurrentHealthPercent() == 1f, 200));
			Assert.Equal(2, Slot(ada, 1).Amount);
			// A click on the kill plane (off the level) leaves the mode.
			Play.Run("click Ada/Item1", "click Use", "rclick 0 30");
			Assert.False(CrewInputController.current.useOnIcon.enabled);
			// On another member out of reach: the user walks over first.
			Play.Run("click Ada/Item1", "click Use", "click Dana");
			Assert.Equal(new[] { typeof(MoveAction), typeof(ApplyMedkitAction) }, Plan(ada));
			Assert.True(Play.Until(() => Slot(ada, 1).Amount == 1));
			Assert.True(Play.Until(() => dana.healthMod.CurrentHealthPercent() == 1f, 200));
		}

		[Fact]
		public void AHealStopsWhenTheOtherMemberMovesOutOfReach()
		{
			CompoundEntity ada = Begin();
			CompoundEntity dana = Recruit();
			Give(ada, new ConsumableItemState(Items.Medkit, 1));
			dana.healthMod.RemoveHealth(4f);
			Play.Run("click Ada/Item1", "click Use", "click Dana");
			Assert.True(Play.Until(() => Behavior(ada).CurrentCommandAction is ApplyMedkitAction));
			Play.Run("click Dana", "rclick -5 5");
			Assert.True(Play.Until(() => !(Behavior(ada).CurrentCommandAction is ApplyMedkitAction), 120));
			Play.Run("wait 150");
			Assert.True(dana.healthMod.CurrentHealth() <= 6f);
			Assert.Equal(1, Slot(ada, 1).Amount);
		}

		// Within the medkit's reach (2 m) the heal on another member starts at once and goes on.
		[Fact]
		public void AHealGoesOnWithinTheMedkitsReach()
		{
			CompoundEntity ada = Begin();
			CompoundEntity dana = Recruit();
			Give(ada, new ConsumableItemState(Items.Medkit, 1));
			dana.healthMod.RemoveHealth(4f);
			dana.transform.position = ada.transform.position + Vector3.right * 1.7f;
			Play.Run("click Ada/Item1", "click Use", "click Dana");
			Assert.IsType<ApplyMedkitAction>(Behavior(ada).CurrentCommandAction);
			Assert.True(Play.Until(() => dana.healthMod.CurrentHealthPercent() == 1f, 400));
		}

		[Fact]
		public void ADroppedItemLiesOnTheFloorUntilPickedUpAgain()
		{
			CompoundEntity ada = Begin();
			Give(ada, new ConsumableItemState(Items.Medkit, 2));
			Play.Run("click Ada/Item1", "click Drop");
			Assert.Null(Slot(ada, 1).Item);
			MedKitPickup Dropped() => Object.FindObjectsOfType<MedKitPickup>().SingleOrDefault(p => p.root.activeSelf && Vector3.Distance(p.transform.position, ada.transform.position) < 2f);
			MedKitPickup medkit = Dropped();
			Assert.Equal(2, medkit.Amount);
			// From a step away, a click on it picks it up again.
			Play.Run("rclick -3 -3");
			Assert.True(Play.Until(() => Behavior(ada).CurrentCommandAction is CrewIdleAction));
			Play.Run("click " + At(medkit.transform.position));
			Assert.True(Play.Until(() => !medkit.root.activeSelf));
			Assert.Same(Items.Medkit, Slot(ada, 1).Item);
			Assert.Equal(2, Slot(ada, 1).Amount);
			// Dragged onto the floor, it drops by the member.
			Play.Run("drag Ada/Item1 -3 3");
			Assert.Null(Slot(ada, 1).Item);
			Assert.Equal(2, Dropped().Amount);
		}

		[Fact]
		public void DraggingAnItemOntoAnotherMembersSlotPortraitOrBodyTradesIt()
		{
			CompoundEntity ada = Begin();
			CompoundEntity dana = Recruit();
			Give(ada, new ConsumableItemState(Items.Medkit, 2));
			Give(ada, new ConsumableItemState(Items.Ammo, 5));
			// Onto a slot, from afar: Ada walks over, then hands it over into that slot.
			Play.Run("drag Ada/Item1 Dana/Slot3");
			Assert.Equal(new[] { typeof(MoveAction), typeof(TradeAction) }, Plan(ada));
			Assert.True(Play.Until(() => Slot(dana, 3).Item != null));
			Assert.Null(Slot(ada, 1).Item);
			Assert.Equal(2, Slot(dana, 3).Amount);
			// Onto the portrait, nearby: at once.
			Play.Run("drag Ada/Item2 Dana");
			Assert.Equal(5, Slot(dana, 1).Amount);
			// Onto the body (Ada stepped aside): the stack joins Dana's ammo.
			Give(ada, new ConsumableItemState(Items.Ammo, 6));
			Play.Run("rclick -2 0");
			Assert.True(Play.Until(() => Behavior(ada).CurrentCommandAction is CrewIdleAction));
			Play.Run("drag Ada/Item1 " + At(dana.transform.position));
			Assert.True(Play.Until(() => Slot(ada, 1).Item == null));
			Assert.Equal(11, Slot(dana, 1).Amount);
		}

		[Fact]
		public void APortraitsSlotsShowOnlyTheMemberTheyAreLinkedTo()
		{
			CompoundEntity ada = Begin();
			CompoundEntity dana = Recruit();
			PortraitController portrait = Object.FindObjectsOfType<PortraitController>().Single(p => p.myCrewEntity == ada);
			portrait.gameObject.SetActive(false);
			portrait.gameObject.SetActive(true);
			portrait.inventoryGUI.SetEntity(dana);
			Give(ada, new ConsumableItemState(Items.Medkit, 2));
			Assert.Equal("", portrait.inventoryGUI.ItemSlots[1].ItemCount.text);
		}

		[Fact]
		public void ATradeThatOnlyPartlyFitsLeavesTheRestWithTheGiver()
		{
			CompoundEntity ada = Begin();
			CompoundEntity dana = Recruit();
			Give(ada, new ConsumableItemState(Items.Ammo, 8));
			Give(dana, new ConsumableItemState(Items.Ammo, 10));
			Give(dana, new ConsumableItemState(Items.Medkit, 1));
			Give(dana, new ConsumableItemState(Items.Medkit, 3));
			ada.inventory.Trade(1, dana.inventory, null);
			Assert.Equal(12, Slot(dana, 1).Amount);
			Assert.Equal(6, Slot(ada, 1).Amount);
			Assert.True(Play.Shows("ui Text '6' 'Canvas/Portraits/Portrait(Clone)/Inventory/Slot1/"));
		}
	}
}
