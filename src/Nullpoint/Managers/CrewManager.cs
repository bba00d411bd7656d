/*
 * Singleton that owns the player's crew as a fixed list of MAX_SIZE slots, with null marking an
 * empty slot so members keep their index. SpawnStartingCrew must run before the roster methods,
 * because it is what creates that list. Entities join through CrewMemberStandup or AddToCrew and
 * leave through RemoveFromCrew, and the CrewSizeChanged action tells listeners about size changes.
 * The class also keeps ten numbered group bindings for quick reselection. It hands out randomized
 * names, portraits, textures, gear, scales, penalties and perks or quirks drawn from its library
 * assets, checking uniqueness against both the live crew and the LevelDirector's lost crew.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.SimpleSelect;
using RENNOTIA.Nullpoint.UI;

namespace RENNOTIA.Nullpoint.Managers
{
	public class CrewManager : MonoBehaviour
	{
		// Consts.
		
		public const int MAX_SIZE = 5;
		
		// Ctor.
		
		public CrewManager ()
		{
		}
		
		// Methods.
		
		// Public Methods.
		
		public void SpawnStartingCrew()
		{
			if (activeCrew == null)
			{
				// The list is pre-filled with MAX_SIZE nulls so that AddToCrew can claim a slot by
				// index. It is built only once, so a second call keeps the existing roster.
				activeCrew = new List<CompoundEntity>(new CompoundEntity[MAX_SIZE]);
			}
			
			// The spawned member is not added to the crew here; it only becomes initialCrewMember
			// for GameManager to acquire or stand up later.
			GameObject crewMember = Instantiate(Crew_Template_Prefab);
			
			// Place the newly spawned object.
			if (InitialCrewSpawnLocation != null)
			{
				crewMember.transform.position = InitialCrewSpawnLocation.position;
				crewMember.transform.rotation = InitialCrewSpawnLocation.rotation;
			}

			initialCrewMember = crewMember.GetComponent<CompoundEntity>();
		}
		
		public void CrewMemberStandup(CompoundEntity entity)
		{
			// If the crew is empty let's select this crewmate
			if (current.IsCrewEmpty)
			{
				// The check happens before AddToCrew, so only the first member to join starts the
				// delayed selection. The coroutine runs up to its first yield right away, and
				// AddToCrew completes in this call; the unlock and selection follow a frame later.
				StartCoroutine(DelayedInitialSelection(entity));
			}

			AddToCrew(entity);
		}
		
		public void DelayCrewMemberStandup(CompoundEntity entity)
		{
			// Defers the stand-up by one frame through WaitAndStandup.
			StartCoroutine(WaitAndStandup(entity));
		}
		
		private IEnumerator WaitAndStandup(CompoundEntity entity)
		{
			yield return null;
				
			CrewMemberStandup(entity);
		}

		private IEnumerator DelayedInitialSelection(CompoundEntity entity)
		{
			yield return null;
				
			// Unlock the camera once the first crewmate has spawned.
			GameManager.current.UnlockCamera();

			// Select the newly spawned crew.
			Selections.AddSelection(entity.selectableMod, false);
		}
		
		public void AddToCrewAndSelect(CompoundEntity entity)
		{
			// Update the currently selected crew member.
			Selections.AddSelection(entity.selectableMod, false);

			AddToCrew(entity);
		}
		
		private void Awake()
		{
			// The bool test on a Unity object treats a destroyed earlier instance as absent, so
			// only a live second CrewManager throws.
			if (current)
			{
				throw new System.Exception("Singleton Error.");
			}

			current = this;
			
			// The enum values are cached once so that GetRandomGender can pick uniformly without
			// reflection on every call.
			_genderTypes = (GenderType[])Enum.GetValues(typeof(GenderType));
			
			if (Crew_Template_Prefab == null || Crew_Template_Prefab.GetComponent<CompoundEntity>() == null)
			{
				// An invalid template only logs; SpawnStartingCrew would later fail on Instantiate
				// or leave initialCrewMember null.
				Debug.LogError("Crew Manager: Invalid Crew Template Prefab has been hooked up to the Crew Manager as a Starting Crew.");
			}
		}
		
		public void AddToCrew(CompoundEntity entity)
		{
			// Acquire runs before any slot is searched. If all five slots are full, the loop finds
			// no slot and the entity is not stored, yet Acquire has run and CrewSizeChanged still
			// fires. Adding the same entity twice fills two slots.
			entity.crewAcquisition.Acquire();

			for (int i = 0; i < activeCrew.Count; ++i)
			{
				if (activeCrew[i] == null)
				{
					Debug.Log("adding crew member at index " + i);
					activeCrew[i] = entity;

					break;
				}
			}

			if (CrewSizeChanged != null)
			{
				CrewSizeChanged();
			}
		}

		public bool Contains(CompoundEntity entity)
		{
			if (entity == null)
			{
				// This guard matters because empty slots hold null, so activeCrew.Contains(null)
				// would be true whenever the crew is not full.
				return false;
			}
			
			return activeCrew.Contains(entity);
		}
		
		public void RemoveFromCrew(CompoundEntity entity)
		{
			// Store the index.
			int index = activeCrew.IndexOf(entity);
			
			// Set the entry to null.
			activeCrew[index] = null;
			
			// When the last member leaves, the reset screen is shown and CrewSizeChanged is not
			// raised, so listeners never hear about the drop to zero.
			if (IsCrewEmpty)
			{
				// Update the UI.
				MenuGUIManager.current.InitializeResetScreen();
			}
			else if (CrewSizeChanged != null)
			{
				CrewSizeChanged();
			}
		}

		public void FormGroup(int index, Selectable[] selected)
		{
			if (selected == null || selected.Length == 0)
			{
				return;
			}
			
			// The index must be 0 to 9, because groupBindings has ten entries; forming a group on
			// a used index replaces the old binding.
			groupBindings[index] = new CrewGroupBinding(selected);
		}
		
		public void GetGroup(int index)
		{
			if (groupBindings[index] == null)
			{
				return;
			}
			
			Selectable[] crew = groupBindings[index].Collection;

			int primaryIndex = -1;

			// The first member that is still selectable becomes primary and the rest are added as
			// non-primary; unselectable members are skipped. For example, with [A unselectable, B,
			// C], B is passed true and C false.
			for (int i = 0; i < crew.Length; ++i)
			{
				if (crew[i].IsSelectable)
				{
					if (primaryIndex == -1)
					{
						primaryIndex = i;
					}

					// Update the currently selected crew member.
					Selections.AddSelection(crew[i], (i == primaryIndex));
				}
			}
		}

		public void Focus(int index)
		{
			// Negative indexes and empty slots are ignored, but an index of MAX_SIZE or more still
			// throws.
			if (index < 0 || activeCrew[index] == null)
			{
				return;
			}
			
			Selectable selected = activeCrew[index].selectableMod;

			if (selected != null && selected.IsSelectable)
			{
				Selections.AddSelection(selected, true);
			}
		}
		
		public GenderType GetRandomGender()
		{
			// Integer Random.Range excludes its upper bound, so every cached enum value can be
			// chosen and none is out of range.
			return _genderTypes[UnityEngine.Random.Range(0, _genderTypes.Length)];
		}

		// Private Methods.
		
		private bool IsNameUnique(string name)
		{
			for (int i = 0; i < activeCrew.Count; i++)
			{
				// Empty slots and members without stats are skipped, so they never count as a
				// clash.
				if (activeCrew[i] != null && activeCrew[i].stats != null)
				{
					if (activeCrew[i].stats.Name == name)
					{
						return false;
					}
				}
			}
			return true;
		}
		
		private bool IsPortraitUnique(PortraitObject portrait)
		{
			for (int i = 0; i < activeCrew.Count; i++)
			{
				if (activeCrew[i] != null && activeCrew[i].stats != null)
				{
					if (activeCrew[i].stats.Portrait == portrait)
					{
						return false;
					}
				}
			}
			return true;
		}
		
		public string GetRandomName(bool requireUnique)
		{
			int randomIndex = 0;

			bool isUnique = false;

			string output;

			int nameSearchAttempts = 0;

			do
			{
				// Each attempt draws independently, so a name may be tried more than once within
				// the 100 attempts.
				randomIndex = UnityEngine.Random.Range(0, Name_Lib.NameList.Count);
				
				output = Name_Lib.NameList[randomIndex];

				// Check our current crew and level director's recorded crew for name matches.
				isUnique = IsNameUnique(output) && LevelDirector.Instance.IsNameUnique(output);
				
				nameSearchAttempts++;

				if (requireUnique == false)
				{
					// When uniqueness is not required, the first draw is accepted even though the
					// uniqueness checks have already run.
					isUnique = true;
				}
			}
			while (!isUnique && nameSearchAttempts < 100);

			if (!isUnique)
			{
				// After 100 failed draws, the last name drawn is still returned, despite the
				// error.
				Debug.LogError("Crew Manager: Couldn't find valid unique name for newly acquired crew member.");
			}

			return output;
		}
		
		public PortraitObject GetRandomPortrait(GenderType gender, bool requireUnique)
		{
			int randomIndex = 0;
			
			bool isUnique = false;

			PortraitObject output;

			int nameSearchAttempts = 0;

			do
			{
				switch(gender)
				{
					case GenderType.Male:
						randomIndex = UnityEngine.Random.Range(0, Portrait_Lib.PortraitList_Male.Count);
						output = Portrait_Lib.PortraitList_Male[randomIndex];
						break;
						
					case GenderType.Female:
						randomIndex = UnityEngine.Random.Range(0, Portrait_Lib.PortraitList_Female.Count);
						output = Portrait_Lib.PortraitList_Female[randomIndex];
						break;
						
					default:
						// Any gender other than Male or Female falls back to the female portrait
						// list.
						randomIndex = UnityEngine.Random.Range(0, Portrait_Lib.PortraitList_Female.Count);
						output = Portrait_Lib.PortraitList_Female[randomIndex];
						break;
				}

				if (requireUnique == false)
				{
					// Without the uniqueness requirement, the first draw is returned before any
					// uniqueness check is made.
					return output;
				}

				isUnique = IsPortraitUnique(output) && LevelDirector.Instance.IsPortraitUnique(output);
				
				nameSearchAttempts++;
			}
			while (!isUnique && nameSearchAttempts < 100);

			if (!isUnique)
			{
				Debug.LogError("Crew Manager: Couldn't find valid unique portrait for newly acquired crew member.");
			}
			
			return output;
		}
		
		public Texture2D GetRandomTexture()
		{
			int randomIndex = UnityEngine.Random.Range(0, Texture_Lib.SuitTextures.Count);
			
			return Texture_Lib.SuitTextures[randomIndex];
		}
		
		public Texture2D GetRandomSkinTexture(SkinToneType skinTone)
		{
			int randomIndex = 0;
			Texture2D output;
			
			switch(skinTone)
			{
				case SkinToneType.pale:
					randomIndex = UnityEngine.Random.Range(0, Texture_Lib.PaleSkinTextures.Count);
					output = Texture_Lib.PaleSkinTextures[randomIndex];
					break;
					
				case SkinToneType.light:
					randomIndex = UnityEngine.Random.Range(0, Texture_Lib.LightSkinTextures.Count);
					output = Texture_Lib.LightSkinTextures[randomIndex];
					break;
					
				case SkinToneType.olive:
					randomIndex = UnityEngine.Random.Range(0, Texture_Lib.OliveSkinTextures.Count);
					output = Texture_Lib.OliveSkinTextures[randomIndex];
					break;
					
				case SkinToneType.caramel:
					randomIndex = UnityEngine.Random.Range(0, Texture_Lib.CaramelSkinTextures.Count);
					output = Texture_Lib.CaramelSkinTextures[randomIndex];
					break;
					
				case SkinToneType.brown:
					randomIndex = UnityEngine.Random.Range(0, Texture_Lib.BrownSkinTextures.Count);
					output = Texture_Lib.BrownSkinTextures[randomIndex];
					break;
					
				case SkinToneType.black:
					randomIndex = UnityEngine.Random.Range(0, Texture_Lib.BlackSkinTextures.Count);
					output = Texture_Lib.BlackSkinTextures[randomIndex];
					break;
					
				default:
					// Skin tones not listed above fall back to the caramel textures.
					randomIndex = UnityEngine.Random.Range(0, Texture_Lib.CaramelSkinTextures.Count);
					output = Texture_Lib.CaramelSkinTextures[randomIndex];
					break;
			}
			
			return output;
		}
		
		public float GetRandomScale()
		{
			float scale = UnityEngine.Random.Range(MinScale, MaxScale);

			scale *= 100;
			// The scale is rounded to two decimals: for example, 0.98765 becomes 98.765, then 99,
			// then 0.99. Float Random.Range includes both ends, so MinScale and MaxScale
			// themselves can be returned.
			scale = Mathf.RoundToInt(scale);
			scale /= 100;
			
			return scale;
		}
		
		public float GetRandomAccuracyMod()
		{
			return UnityEngine.Random.Range(MinAccuracySpreadPenalty, MaxAccuracySpreadPenalty);
		}
		
		public GameObject GetRandomHeadGear()
		{
			// Returns null when the library is empty, rather than indexing an empty list.
			if (HeadGear_Lib.Gear.Count > 0)
			{
				int randomIndex = UnityEngine.Random.Range(0, HeadGear_Lib.Gear.Count);
			
				return HeadGear_Lib.Gear[randomIndex];
			}
			
			return null;
		}
		
		public GameObject GetRandomChestGear()
		{
			if (ChestGear_Lib.Gear.Count > 0)
			{
				int randomIndex = UnityEngine.Random.Range(0, ChestGear_Lib.Gear.Count);
			
				return ChestGear_Lib.Gear[randomIndex];
			}
			
			return null;
		}
		
		public float GetRandomInteractMod()
		{
			return UnityEngine.Random.Range(MinInteractPenalty, MaxInteractPenalty);
		}
		
		public List<CrewQuality> AddRandomPerks(List<CrewQuality> existing, int number)
		{
			return AddRandomCrewQualities(PerksLib, existing, number);
		}
		
		public List<CrewQuality> AddRandomQuirks(List<CrewQuality> existing, int number)
		{
			return AddRandomCrewQualities(QuirksLib, existing, number);
		}
		
		private List<CrewQuality> AddRandomCrewQualities(CrewQualityLibrary library, List<CrewQuality> existing, int number)
		{
			if (existing == null)
			{
				// A null list is replaced by a new one, and the list passed in is otherwise
				// changed in place and returned; a count of zero or less adds nothing.
				existing = new List<CrewQuality>(number);
			}
			
			// Generate semi-random qualities.
			for(int i = 0; i < number; ++i)
			{
				// Get a Crew Quality attached to this Crew Member from our Crew Manager's library.
				existing.Add(library.NextUnique(existing));
			}
			
			return existing;
		}
		
		// Properties.
	
		public CompoundEntity[] ActiveCrew
		{
			get {
				if (activeCrew == null)
				{
					// Before SpawnStartingCrew runs, this returns MAX_SIZE nulls, so callers
					// always get five slots. Afterwards it returns a copy that keeps null slots in
					// place.
					return new CompoundEntity[MAX_SIZE];
				}
			
				return activeCrew.ToArray();
			}
		}
		
		public int CrewSize
		{
			get {
				int crewSize = 0;
				
				for (int i = 0; i < activeCrew.Count; ++i)
				{
					if (activeCrew[i] != null)
					{
						crewSize++;
					}
				}

				return crewSize;
			}
		}
		
		public bool IsCrewEmpty
		{
			get {
				return (CrewSize == 0) ? true : false;
			}
		}

		public CompoundEntity this[int index]
		{
			get {
				// Returns the raw slot, which may be null; the index must be 0 to MAX_SIZE - 1.
				return activeCrew[index];
			}
		}
		
		// Singleton.
		
		public static CrewManager current;
		
		/// <summary>
		/// Raised by AddToCrew on every call and by RemoveFromCrew unless the crew has just become
		/// empty.
		/// </summary>
		public Action CrewSizeChanged;

		// Settings.
		
		[Header("Crew Template:")]
		public GameObject Crew_Template_Prefab;
		public Transform InitialCrewSpawnLocation;
		
		[Header("Scale Settings:")]
		public float MinScale = 0.95f;
		/// <summary>
		/// Bounds for GetRandomScale; both ends can be returned.
		/// </summary>
		public float MaxScale = 1.05f;
	
		[Header("Statistics Libraries:")]
		public CrewNameLibrary Name_Lib;
		public CrewPortraitLibrary Portrait_Lib;
		public CrewTextureLibrary Texture_Lib;
		public CrewGearLibrary HeadGear_Lib;
		public CrewGearLibrary ChestGear_Lib;
		public CrewQualityLibrary PerksLib;
		public CrewQualityLibrary QuirksLib;
		
		[Header("Perk and Quirk Settings:")]
		public int StartingPerks;
		public int StartingQuirks;
	
		[Header("Accuracy Settings:")]
		public float MinAccuracySpreadPenalty;
		public float MaxAccuracySpreadPenalty = 4.0f;
	
		[Header("Interact Settings:")]
		public float MinInteractPenalty = -1.0f;
		/// <summary>
		/// Bounds for GetRandomInteractMod, drawn as a float in this range.
		/// </summary>
		public float MaxInteractPenalty = 1.0f;
		
		// Private Fields.

		private List<CompoundEntity> activeCrew;
		/// <summary>
		/// Filled in Awake; GetRandomGender relies on Awake having run first.
		/// </summary>
		private GenderType[] _genderTypes;
		
		[HideInInspector]
		public CompoundEntity initialCrewMember;
		
		/// <summary>
		/// Ten group slots, indexed 0 to 9 by FormGroup and GetGroup; a null slot means no group
		/// has been formed at that index.
		/// </summary>
		public CrewGroupBinding[] groupBindings = new CrewGroupBinding[10];
	}
}
