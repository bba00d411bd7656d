/*
 * Gives a crewmember a name, gender, portrait, looks and combat modifiers, and can build its
 * visual appearance. In Start, if a CrewManager is present, it can first fill these fields at
 * random from that manager and apply each perk and quirk to the entity. It can then dress the
 * model: it hides the meshes of the other gender, textures the chosen meshes, spawns gear prefabs
 * on mount points and scales one transform. Name changes are sent out through NameChange, and
 * AccuracyMod is clamped to the manager's limits when a manager exists.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Data;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Managers;

namespace RENNOTIA.Nullpoint.Modules
{
	[RequireComponent(typeof(CompoundEntity))]
	public class StatsModule : BaseModule
	{
		/// <summary>
		/// Raised with the new name when the Name setter changes the value, and also from
		/// OnValidate while playing.
		/// </summary>
		public System.Action<string> NameChange;

		/// <summary>
		/// Read in Start rather than Awake, and ignored when CrewManager.current is null.
		/// </summary>
		public bool RandomizeOnAwake;
		public bool ApplySettingsOnAwake;
		/// <summary>
		/// Passed to the name and portrait pickers.
		/// </summary>
		public bool RequireUnique;
		[FormerlySerializedAs("Name")]
		[Header("Base Statistics:")]
		[SerializeField] private string _name;
		public PortraitObject Portrait;
		public GenderType gender;

		[Tooltip ("The Object that will be scaled by the Scale modifier.")]
		public Transform ScaledMesh;

		[Header ("Appearance Settings:")]
		public bool ApplyAppearanceToEmissive;
		[Tooltip ("The Crewmember's appearance in the game world.")]
		public Texture2D SuitTexture;
		public Texture2D SkinTexture;
		[Tooltip ("An aesthetic prefab applied to the crewmember's head for added distinctiveness.")]
		public GameObject Headgear;
		[Tooltip ("An aesthetic prefab applied to the crewmember's  chest joint for added distinctiveness.")]
		public GameObject Chestgear;
		public GameObject Hair;
		public GameObject Beard;

		[Tooltip ("The head joint of the model. The Headgear prefab is parented to this.")]
		[Header("Equipment Mount Points:")]
		public Transform HeadMountPoint;
		[Tooltip ("The spine1 joint of the model. The Chest Gear prefab is parented to this.")]
		public Transform ChestMountPoint;

		[Tooltip ("Male Variant meshes that should have the Suit texture applied.")]
		[Header("Male Mesh Types:")]
		public SkinnedMeshRenderer[] MaleBodyMeshes;
		[Tooltip ("Male Variant meshes that should have the Skin Tone texture applied.")]
		public SkinnedMeshRenderer[] MaleSkinMeshes;

		[Tooltip ("Female Variant meshes that should have the Suit texture applied.")]
		[Header("Female Mesh Types:")]
		public SkinnedMeshRenderer[] FemaleBodyMeshes;
		[Tooltip ("Female Variant meshes that should have the Skin Tone texture applied.")]
		public SkinnedMeshRenderer[] FemaleSkinMeshes;

		[FormerlySerializedAs("AccuracyMode")]
		[Header ("Functional Statistics:")]
		[Tooltip ("Modifies the base accuracy of a weapon. This is applied as a percent multiplier to the base spread of a weapon.")]
		public float RawAccuracyMod;
		[Tooltip ("Modifier for the accuracy of a weapon during deploy mode. This is applied as a percent multiplier to the base spread.")]
		[FormerlySerializedAs("DeployBonus")]
		public float RawDeployBonus;
		/// <summary>
		/// Clamped through ClampAccuracy: with limits 0.5 to 1.5, a raw value of 2 returns 1.5;
		/// with no CrewManager the raw value is returned as is.
		/// </summary>
		public float AccuracyMod
		{
			get
			{
				return ClampAccuracy(RawAccuracyMod);
			}
		}
		public float DeployBonus
		{
			get
			{
				return RawDeployBonus;
			}
		}
		public float DeploymentTime
		{
			get
			{
				return RawDeploymentTime;
			}
		}
		public float InteractMod;

		[Header("Placeholder Statistics:")]
		[SerializeField] private int _level;
		[SerializeField] private List<CrewQuality> _perks;
		[SerializeField] private List<CrewQuality> _quirks;

		//Gear that is spawned when the appearance is applied.
		private GameObject refHeadGear;
		private GameObject refChestGear;
		private GameObject refHair;
		private GameObject refBeard;

		//Rand Scale of the Rig.
		[Range(0.95f, 1.05f)]
		[Tooltip ("The scale modifier applied to the base model. Used for creating slight size variations between crewmembers.")]
		[Header ("Scale Settings:")]
		public float ScaleModifier = 1f;

		[Tooltip ("Time for the progress bar displayed when entering/exiting the deploy state.")]
		public float RawDeploymentTime = 1f;

		public int Level
		{
			get
			{
				return _level;
			}
		}

		public List<CrewQuality> Perks
		{
			get
			{
				return _perks;
			}
		}

		public List<CrewQuality> Quirks
		{
			get
			{
				return _quirks;
			}
		}
		
		public string Name
		{
			get { return _name; }

			set
			{
				// Setting the same name twice raises NameChange only once.
				if (_name == value)
					return;
				
				_name = value;
				
				if (NameChange != null)
					NameChange(_name);
			}
		}
		
		#region Start
		
		protected void Start()
		{
			// Randomizing runs before ApplyAppearance and ApplyScaleModifier, so those use the
			// random textures, gear and scale.
			if(RandomizeOnAwake && CrewManager.current != null)
				GetRandomStats();
			
			if(ApplySettingsOnAwake)
			{
				ApplyAppearance();
				ApplyScaleModifier();
			}
		}
		
		#endregion
		
		private void GetRandomStats()
		{
			// The order matters: gender is picked before the portrait, which depends on it. Skin
			// texture, hair and beard are then read from that portrait.
			Name = CrewManager.current.GetRandomName(RequireUnique);
			gender = CrewManager.current.GetRandomGender();
			Portrait = CrewManager.current.GetRandomPortrait(gender, RequireUnique);
			ScaleModifier = CrewManager.current.GetRandomScale();
			SuitTexture = CrewManager.current.GetRandomTexture();
			SkinTexture = CrewManager.current.GetRandomSkinTexture(Portrait.SkinTone);
			Headgear = CrewManager.current.GetRandomHeadGear();
			Chestgear = CrewManager.current.GetRandomChestGear();
			Hair = Portrait.Hair;
			Beard = Portrait.Beard;
			InteractMod = CrewManager.current.GetRandomInteractMod();
			_level = 1;

			//Apply random perks.
			_perks = CrewManager.current.AddRandomPerks(_perks, CrewManager.current.StartingPerks);
			for(int i = 0; i < _perks.Count; i++)
			{
				_perks[i].Apply(Entity);
			}

			//Apply random quirks.
			_quirks = CrewManager.current.AddRandomQuirks(_quirks, CrewManager.current.StartingQuirks);
			for(int i = 0; i < _quirks.Count; i++)
			{
				_quirks[i].Apply(Entity);
			}
		}
		
		private void ApplyAppearance()
		{
			//Skip if we don't have references to the proper meshes.
			bool BothBodyTypes = (MaleBodyMeshes.Length > 0 
				                  && FemaleBodyMeshes.Length > 0
			);
			bool BothSkinTypes = (MaleSkinMeshes.Length > 0 
				                  && FemaleSkinMeshes.Length > 0
			);
			//Disable old mesh.
			var bodyMeshArray = gender == GenderType.Male ? FemaleBodyMeshes : MaleBodyMeshes;
			if(bodyMeshArray != null && BothBodyTypes)
			{
				for(int i = 0; i < bodyMeshArray.Length; i++)
				{
					bodyMeshArray[i].gameObject.SetActive(false);
				}
			}

			var skinMeshArray = gender == GenderType.Male ? FemaleSkinMeshes : MaleSkinMeshes;
			if(skinMeshArray != null && BothSkinTypes)
			{
				for(int i = 0; i < skinMeshArray.Length; i++)
				{
					skinMeshArray[i].gameObject.SetActive(false);
				}
			}
			//Get our actual mesh arrays.
			var newBodyMeshes = BothBodyTypes 
				? (gender == GenderType.Male? MaleBodyMeshes : FemaleBodyMeshes) 
				: (MaleBodyMeshes.Length > 0 ? MaleBodyMeshes : FemaleBodyMeshes);
			var newSkinMeshes = BothSkinTypes 
				? (gender == GenderType.Male? MaleSkinMeshes : FemaleSkinMeshes) 
				: (MaleSkinMeshes.Length > 0 ? MaleSkinMeshes : FemaleSkinMeshes);
			
			//Only perform the optional body and skin changes if our Textures are populated.
			//Set Skin Texture.
			if(SkinTexture != null)
			{
				for(int i = 0; i < newSkinMeshes.Length; i++)
				{
					// Renderer.material returns a per-renderer material instance, so this texture
					// change does not reach other renderers that share the asset.
					Material mat = newSkinMeshes[i].material;
					mat.SetOverrideTag("Reflection", "RenderReflectionOpaque");
					mat.mainTexture = SkinTexture;
					if(ApplyAppearanceToEmissive)
					{
						// The emission map gets the same texture as the main map, so the emissive
						// layer follows the suit or skin pattern.
						mat.SetTexture("_EmissionMap", SkinTexture);
					}
				}
			}
			//Set Suit Texture.
			if(SuitTexture != null)
			{
				for(int i = 0; i < newBodyMeshes.Length; i++)
				{
					Material mat = newBodyMeshes[i].material;
					mat.SetOverrideTag("Reflection", "RenderReflectionOpaque");
					mat.mainTexture = SuitTexture;
					if(ApplyAppearanceToEmissive)
					{
						mat.SetTexture("_EmissionMap", SuitTexture);
					}
				}
			}
			//Spawn Head Gear.
			if(Headgear != null
			   && HeadMountPoint != null)
			{
				// With worldPositionStays false, the prefab's authored local offset is kept
				// relative to the mount joint.
				refHeadGear = UnityEngine.Object.Instantiate(Headgear);
				refHeadGear.transform.SetParent(HeadMountPoint, false);
			}
			//Spawn Chest Gear.
			if(Chestgear != null
			   && ChestMountPoint != null)
			{
				refChestGear = UnityEngine.Object.Instantiate(Chestgear);
				refChestGear.transform.SetParent(ChestMountPoint, false);
			}
			//Spawn Hair if there is no headgear, and Beard.
			if(Hair != null
			   && Headgear == null
			   && HeadMountPoint != null)
			{
				refHair = UnityEngine.Object.Instantiate(Hair);
				refHair.transform.SetParent(HeadMountPoint, false);
			}

			if(Beard != null
			   && HeadMountPoint != null)
			{
				refBeard = UnityEngine.Object.Instantiate(Beard);
				refBeard.transform.SetParent(HeadMountPoint, false);
			}
		}
		
		private void ApplyScaleModifier()
		{
			if(ScaledMesh != null)
			{
				Vector3 localScaleTemp = new Vector3();
				localScaleTemp = ScaledMesh.localScale;
				// The current local scale is multiplied, not replaced, so repeated calls compound:
				// 1.05 applied twice gives 1.1025.
				localScaleTemp.x *= ScaleModifier;
				localScaleTemp.y *= ScaleModifier;
				localScaleTemp.z *= ScaleModifier;
				ScaledMesh.localScale = localScaleTemp;
			}
		}

		private float ClampAccuracy(float accuracy)
		{
			// With no manager, there are no limits to apply.
			if (CrewManager.current == null)
				return accuracy;
			return Mathf.Clamp(accuracy, CrewManager.current.MinAccuracySpreadPenalty, CrewManager.current.MaxAccuracySpreadPenalty);
		}

		/// <summary>
		/// Unity calls OnValidate when inspector values change. While playing, it raises NameChange
		/// with the current _name even when the name is unchanged.
		/// </summary>
		private void OnValidate()
		{
			//This is the only way we can setup a system to trigger an NPC name change in EDITOR. Because "name" is vestigial from Monobehaviour, we cannot override 
			//the value directly. That is why we manage the name in the private _name field, and fire a naming event in the Name property.
			if(Application.isPlaying && NameChange != null)
				NameChange(_name);
		}
	}
}
