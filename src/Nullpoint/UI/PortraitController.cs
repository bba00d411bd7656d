/*
 * Drives one crew member's portrait panel: name, sprite, health bar, bleeding icons, ammo count,
 * weapon durability, selection highlight and fire toggles. OnEnable calls Initialize, which
 * subscribes to the entity's events and refreshes each display from current state; OnDisable
 * removes the same handlers. Ammo and durability go through cached fields: the Update methods fill
 * them and the Set*Visuals methods draw them, so each handler updates before it draws. A click on
 * the portrait either completes a pending use-item command or changes the selection.
 */
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;
using UnityEngine.UI;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.SimpleSelect;

namespace RENNOTIA.Nullpoint.UI {
	public class PortraitController : MonoBehaviour {

		public AudioClip GUI_AudioBleep;
		public GameObject BleedingIconGroup;
		public Image      BleedingIcon;
		public Image      MoveBleedingIcon;
		public CompoundEntity myCrewEntity;
		public Text      Name;
		public Image    Portrait;
		public GameObject AmmoGroup;
		public Image     AmmoType;
		public Text      Ammo;
		public EnergyBar DurabilityBar;
		public GameObject DurabilityGroup;
		public GameObject FireToggle_Standing;
		public GameObject FireToggle_Deployed;
		public GameObject SelectedHighlight;
		public EnergyBar     Health;
		public bool AllowOpenCrewMenu;

		[Header("Splat Values: ")]
		public Image SplatGraphic;
		public Color MinColor, MaxColor;
		public float DecaySpeed;
		public InventoryGUI inventoryGUI;
		
		/// <summary>
		/// Runs from 0 (just hit) to 1 (faded out); starting at 1 keeps the splat idle until
		/// ApplyDamageSplat resets it.
		/// </summary>
		private float SplatTimeCounter = 1.0f;
		/// <summary>
		/// -1 means there is no count to show; SetAmmoVisuals hides the ammo group while _totalAmmo
		/// is negative.
		/// </summary>
		private int _ammoInGun = -1;
		private int _totalAmmo = -1;
		private float _durabilityPercent;
		private bool _showDurability;

		private void Awake()
		{
			if (SplatGraphic != null)
			{
				SplatGraphic.color = MinColor;
			}
		}

		/// <summary>
		/// Runs from OnEnable, so myCrewEntity should be set before the object is enabled. When it
		/// is null, no events are registered, and the ammo and durability groups are hidden because
		/// both counts fall back to their empty values.
		/// </summary>
		public void Initialize()
		{
			RegisterEvents();
			SetPortrait();
			UpdateTotalAmmo();
			SetAmmoVisuals();
			UpdateDurability(myCrewEntity != null && myCrewEntity.weaponMod != null && myCrewEntity.weaponMod.Weapon != null ? myCrewEntity.weaponMod.Weapon.Durability : 0);
			SetDurabilityVisuals();
			InitializeInventory();
			if (myCrewEntity != null)
			{
				ShowBleedingIcons(myCrewEntity.healthMod.IsBleeding());
			}
		}

		private void SetDurabilityVisuals()
		{
			if (!_showDurability)
			{
				ShowDurabilityDisplay(false);
			}
			else
			{
				ShowDurabilityDisplay(true);
				DurabilityBar.ValueF = _durabilityPercent;
			}
		}

		/// <summary>
		/// Copies the current name once here because NameChange only reports later changes.
		/// </summary>
		private void RegisterEvents()
		{
			if (myCrewEntity != null)
			{
				if (myCrewEntity.stats != null)
				{
					Name.text = myCrewEntity.stats.Name;
					myCrewEntity.stats.NameChange += UpdateName;
				}
            	
				if (myCrewEntity.healthMod != null)
				{
					myCrewEntity.healthMod.DamagedEvent += UpdateHealth;
					myCrewEntity.healthMod.HealedEvent += UpdateHealth;
				}

				if (myCrewEntity.inventory != null)
				{
					myCrewEntity.inventory.InventoryUpdated += AmmoEvent_ClipsUpdated;
				}
				if (myCrewEntity.weaponMod != null)
				{
					myCrewEntity.weaponMod.AmmoUpdated += AmmoEvent_WpnAmmo;
					myCrewEntity.weaponMod.EquipmentChanged += AmmoEvent_WpnSwap;
					myCrewEntity.weaponMod.DurabilityUpdated += AmmoEvent_WpnDurability;
				}

				if (myCrewEntity.agent != null)
				{
					myCrewEntity.agent.Deployed += SetFireToggleMode;
				}

				if (myCrewEntity.selectableMod != null)
				{
					myCrewEntity.selectableMod.SelectedEvent += OnSelected;
					myCrewEntity.selectableMod.DeselectedEvent += OnDeselected;
				}

				if (myCrewEntity.agent != null)
				{
					myCrewEntity.agent.MoveStarted += MoveStartEvent;
					myCrewEntity.agent.MoveStopped += MoveStopEvent;
				}
			}
		}

		/// <summary>
		/// Runs on every enable, so a portrait that was hidden is redrawn from current state and
		/// gets back the handlers removed in OnDisable.
		/// </summary>
		private void OnEnable()
		{
			Initialize();
		}

		/// <summary>
		/// Removes the handlers RegisterEvents added, so a disabled or destroyed portrait stops
		/// receiving the entity's events.
		/// </summary>
		void OnDisable()
		{
			if (myCrewEntity != null)
			{
				if (myCrewEntity.stats != null)
				{
					myCrewEntity.stats.NameChange -= UpdateName;
				}

				if (myCrewEntity.healthMod != null)
				{
					myCrewEntity.healthMod.DamagedEvent -= UpdateHealth;
					myCrewEntity.healthMod.HealedEvent -= UpdateHealth;
				}

				if (myCrewEntity.inventory != null)
				{
					myCrewEntity.inventory.InventoryUpdated -= AmmoEvent_ClipsUpdated;
				}

				if (myCrewEntity.weaponMod != null)
				{
					myCrewEntity.weaponMod.AmmoUpdated -= AmmoEvent_WpnAmmo;
					myCrewEntity.weaponMod.EquipmentChanged -= AmmoEvent_WpnSwap;
					myCrewEntity.weaponMod.DurabilityUpdated -= AmmoEvent_WpnDurability;
				}
                
				if (myCrewEntity.agent != null)
				{
					myCrewEntity.agent.Deployed -= SetFireToggleMode;
				}

				if (myCrewEntity.selectableMod != null)
				{
					myCrewEntity.selectableMod.SelectedEvent -= OnSelected;
					myCrewEntity.selectableMod.DeselectedEvent -= OnDeselected;
				}

				if (myCrewEntity.agent != null)
				{
					myCrewEntity.agent.MoveStarted -= MoveStartEvent;
					myCrewEntity.agent.MoveStopped -= MoveStopEvent;
				}
			}
		}

		/// <summary>
		/// Fades the splat from MaxColor toward MinColor. With DecaySpeed 2, the counter climbs
		/// from 0 to 1 in half a second, then updates stop.
		/// </summary>
		private void Update()
		{
			if (SplatTimeCounter < 1.0f && SplatGraphic != null)
			{
				SplatGraphic.color = Color.Lerp(MaxColor, MinColor, SplatTimeCounter);
				SplatTimeCounter += Time.deltaTime * DecaySpeed;
			}
		}

		void OnSelected()
		{
			if (SelectedHighlight != null)
			{
				SelectedHighlight.SetActive(true);
			}
		}

		void OnDeselected()
		{
			if (SelectedHighlight != null)
			{
				SelectedHighlight.SetActive(false);
			}
		}

		/// <summary>
		/// Passing null skips the splat, so this path only refreshes health and bleeding.
		/// </summary>
		void UpdateHealth()
		{
			UpdateHealth(null);
		}

		void UpdateHealth(DamageData damageData)
		{
			SetHealthPercent(myCrewEntity.healthMod.CurrentHealthPercent());
			ShowBleedingIcons(myCrewEntity.healthMod.IsBleeding());
           
			// Bleed-out damage updates the bar without flashing the splat.
			if (damageData != null && !damageData.fromBleedOut)
			{
				ApplyDamageSplat();
			}
		}
        
		/// <summary>
		/// When a count is shown, UpdateTotalAmmo rereads the weapon's own Ammo, and that value
		/// replaces the one stored here.
		/// </summary>
		void AmmoEvent_WpnAmmo(int ammo)
		{
			_ammoInGun = ammo;
			UpdateTotalAmmo();
			SetAmmoVisuals();
		}

		void AmmoEvent_ClipsUpdated()
		{
			UpdateTotalAmmo();
			SetAmmoVisuals();
		}

		void AmmoEvent_WpnDurability(int durability)
		{
			UpdateDurability(durability);
			SetDurabilityVisuals();
		}

		/// <summary>
		/// A null weapon sets both counts to -1, which hides the ammo group. UpdateDurability
		/// checks the entity's current weapon rather than this argument when deciding whether to
		/// show the bar.
		/// </summary>
		void AmmoEvent_WpnSwap(WeaponController weapon)
		{
			if (weapon == null)
			{
				_ammoInGun = -1;
				_totalAmmo = -1;
			}
			else
			{
				_ammoInGun = weapon.Ammo;
				UpdateTotalAmmo();
			}

			SetAmmoVisuals();

			UpdateDurability((weapon == null ? 0 : weapon.Durability));
			SetDurabilityVisuals();
		}

		void InitializeInventory()
		{
			if (inventoryGUI != null)
			{
				inventoryGUI.SetEntity(myCrewEntity);
			}
		}

		/// <summary>
		/// Example: durability 30 with MaxDurability 120 gives 0.25. A weapon whose item has
		/// UseDurability off hides the bar.
		/// </summary>
		void UpdateDurability(int durability)
		{
			if (myCrewEntity != null && myCrewEntity.weaponMod != null && myCrewEntity.weaponMod.Weapon != null)
			{
				_showDurability = myCrewEntity.weaponMod.Weapon.Item.UseDurability;
				if (_showDurability)
				{
					_durabilityPercent = (float) durability / (float) myCrewEntity.weaponMod.Weapon.Item.MaxDurability;
				}
				else
				{
					_durabilityPercent = 0; 
				}
			}
			else
			{
				_showDurability = false;
				_durabilityPercent = 0;
			}
		}

		/// <summary>
		/// _totalAmmo is -1, which hides the display, when there is no weapon or its item has no
		/// ammo type. Otherwise it is the inventory's count of that ammo type, or 0 without an
		/// inventory.
		/// </summary>
		void UpdateTotalAmmo()
		{
			if (myCrewEntity != null && myCrewEntity.weaponMod != null && myCrewEntity.weaponMod.Weapon != null)
			{
				AmmoItem ammoItem = myCrewEntity.weaponMod.Weapon.Item.Ammo;
				
				if (ammoItem != null)
				{
					SetAmmoType(ammoItem.AmmoTypeIcon);
					_ammoInGun = myCrewEntity.weaponMod.Weapon.Ammo;
					_totalAmmo = CountAmmoOfType(ammoItem);
				}
				else
				{
					_totalAmmo = -1;
				}
			}
			else
			{
				_totalAmmo = -1;
			}
		}

		int CountAmmoOfType(AmmoItem ammotype)
		{
			if (myCrewEntity.inventory != null)
			{
				return myCrewEntity.inventory.GetTotalCountOfType(ammotype);
			}
			return 0;
		}

		/// <summary>
		/// Example: 12 in the gun and 48 in the inventory shows "12 / 48".
		/// </summary>
		void SetAmmoVisuals()
		{
			if (_totalAmmo < 0)
			{
				ShowAmmoDisplay(false);
			}
			else
			{
				ShowAmmoDisplay(true);
				var gunAmmo = _ammoInGun.ToString();
				string totalAmmo = _totalAmmo.ToString();
				Ammo.text = gunAmmo + " / " + totalAmmo;
			}
		}

		void UpdateName(string newName)
		{
			Name.text = newName;
		}

		public void SetPortrait()
		{
			if (myCrewEntity != null && myCrewEntity.stats != null)
			{
				Portrait.sprite = myCrewEntity.stats.Portrait.sprite;
			}
		}
		
		public void ShowBleedingIcons(bool show)
		{
			if (BleedingIconGroup != null)
			{
				BleedingIconGroup.SetActive(show);
			}
		}

		public void MoveStartEvent()
		{
			ShowMoveBleeding(true);
		}

		public void MoveStopEvent()
		{
			ShowMoveBleeding(false);
		}

		/// <summary>
		/// With move bleeding enabled, the icons swap while moving: the move icon shows and the
		/// standing icon hides, and stopping reverses this. Otherwise the standing icon stays on
		/// and the move icon off. The group as a whole is still switched by ShowBleedingIcons.
		/// </summary>
		void ShowMoveBleeding(bool show)
		{
			if (BleedingIcon != null)
			{
				if (myCrewEntity.healthMod != null && myCrewEntity.healthMod.EnableMoveBleed)
				{
					BleedingIcon.gameObject.SetActive(!show);
				}
				else
				{
					BleedingIcon.gameObject.SetActive(true);
				}
			}

			if (MoveBleedingIcon != null)
			{
				if (myCrewEntity.healthMod != null && myCrewEntity.healthMod.EnableMoveBleed)
				{
					MoveBleedingIcon.gameObject.SetActive(show);
				}
				else
				{
					MoveBleedingIcon.gameObject.SetActive(false);
				}
			}
		}

		public void SetPortrait( Sprite portrait )
		{
			Portrait.sprite = portrait;
		}

		public void ShowDurabilityDisplay( bool show )
		{
			DurabilityGroup.SetActive(show);
		}

		public void ShowAmmoDisplay( bool show )
		{ 
			AmmoGroup.SetActive(show);
		}
		
		public void SetAmmoType( Sprite ammoType )
		{
			AmmoType.sprite = ammoType;
		}

		public void ApplyDamageSplat()
		{
			SplatTimeCounter = 0.0f;
		}

		/// <summary>
		/// Scales by 100 and truncates, so 0.456 becomes 45.
		/// </summary>
		public void SetHealthPercent( float percent )
		{
			Health.valueCurrent = (int) (percent * 100.0f);
		}

		public void CleanUp()
		{
			Destroy(this.gameObject, 2.0f); // delete the portrait after 2 seconds
		}

		public void SetWeaponsFree( bool openFire )
		{
			if (myCrewEntity.behavior != null)
			{
				myCrewEntity.behavior.AttackUnitsInRange.SetValue(openFire);
			}
		}

		public void ToggleWeaponsFree()
		{
			if (myCrewEntity.behavior != null)
			{
				var current = myCrewEntity.behavior.AttackUnitsInRange.GetValue();
				myCrewEntity.behavior.AttackUnitsInRange.SetValue(!current);
			}
		}

		public void SetFireToggleMode(bool Deployed)
		{
			FireToggle_Standing.SetActive(!Deployed);
			FireToggle_Deployed.SetActive(Deployed);
		}

		public void SetWeaponsFreeDeployed( bool openFire )
		{
			if (myCrewEntity.behavior != null)
			{
				myCrewEntity.behavior.AttackUnitsInRangeDeployed.SetValue(openFire);
			}
		}

		public void ToggleWeaponsFreeDeployed()
		{
			if (myCrewEntity.behavior != null)
			{
				var current = myCrewEntity.behavior.AttackUnitsInRangeDeployed.GetValue();
				myCrewEntity.behavior.AttackUnitsInRangeDeployed.SetValue(!current);
			}
		}

		/// <summary>
		/// If more than one crew member is selected and shift is not held, the selection is cleared
		/// and this crew is added. If this crew is already selected without shift, the camera
		/// focuses on it and it still reaches AddSelection. If it is already selected with shift,
		/// it is removed and the method returns. In every other case it is added, with true as the
		/// second argument unless shift is held.
		/// </summary>
		public void ContextClickPortrait()
		{
			if (ClaimedUseOnEvent()) return;

			var currentSelected = Selections.GetSelected();
			PlayGUIBleep();
            
			bool shiftPressed = Selections.IsMultiPressed();
			int _removeIndex = -1;
			
			if (currentSelected.Length > 1 && !shiftPressed) // new selection only, same class
			{
				Selections.ClearSelection(); // nuke prior selections, new selection only.
			}
			else if (currentSelected.Length > 0)
			{
				for (int i = 0; i < currentSelected.Length; i++)
				{
					if (currentSelected[i].Entity == myCrewEntity)
					{
						if (!shiftPressed)
						{
							if (GameManager.current.RTSCamControls != null)
							{
								GameManager.current.RTSCamControls.JumpTo(myCrewEntity.transform, false);
							}

							if (GameManager.current.CamControls != null)
							{
								GameManager.current.CamControls.setLookAt(myCrewEntity.transform.position);
							}

							break;
						}

						// otherwise just deselect
						_removeIndex = i;
					}
				}

				if (_removeIndex >= 0)
				{
					Selections.RemoveSelection(currentSelected[_removeIndex]); 
					return;
				}
			}

			// default case is just to add to selection.
			if (myCrewEntity != null && myCrewEntity.selectableMod != null)
			{
				Selections.AddSelection(myCrewEntity.selectableMod, !shiftPressed);
			}
		}

		public void OpenCrewMenu()
		{
			if (ClaimedUseOnEvent()) return;

			if (AllowOpenCrewMenu)
			{
				GameManager.current.MenuManager.ActivateCrewMenu(myCrewEntity);
			}
		}

		/// <summary>
		/// A pending use-on mode is cleared by any portrait click. When this crew is selectable,
		/// the owner uses its item on this crew and the click counts as handled. Otherwise the
		/// click goes on to its normal action.
		/// </summary>
		bool ClaimedUseOnEvent()
		{
			var owner = CrewInputController.current.UseOnEventOwner;
			if (owner != null)
			{
				// claim it
				CrewInputController.current.ClearUseOnMode();

				if (myCrewEntity.selectableMod.IsSelectable)
				{
					owner.CommandUseItemOnAgent(myCrewEntity);
					return true;
				}
			}
			return false;
		}

		void PlayGUIBleep()
		{
			if (GUI_AudioBleep != null && GUIAudioManager.current != null)
			{
				GUIAudioManager.current.PlaySound(GUI_AudioBleep);
			}
		}
	}
}
