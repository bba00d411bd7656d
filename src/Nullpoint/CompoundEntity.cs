/*
 * Central entity component. In Awake it looks up and caches the sibling and child components that
 * make up a character, so modules reach each other through these public fields. The behaviour
 * component becomes the entity's destructable. When the entity is removed from line of sight, a
 * sanity module, if present, is told which observers saw it. GetModule offers a typed, lazily
 * filled cache for any other component type, and the occludee property picks an active occludee
 * among the children.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using RENNOTIA.Nullpoint.Behavior;
using DunGen;
using System;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.SimpleSelect;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint
{
	public class CompoundEntity : DestructableEntity
	{
		/// <summary>
		/// Cache for GetModule, keyed by the requested type. An entry that is null or holds a
		/// destroyed component is looked up again on the next request.
		/// </summary>
		private Dictionary<System.Type, Component> componentDict;

		[HideInInspector] public CharacterController controller;
		[HideInInspector] public Rigidbody Rigidbody;
		[HideInInspector] public BasicBehaviors behavior;
		[HideInInspector] public MovableAgent agent;
		[HideInInspector] public LoSManager los_Manager;
		[HideInInspector] public HearingModule hearingMod;
		[HideInInspector] public HearableModule hearableMod;
		[HideInInspector] public Selectable selectableMod;
		[HideInInspector] public SkinnedMeshRenderer[] renderers;
		[HideInInspector] public CapsuleCollider Collider;
		[HideInInspector] public WorryModule worryMod;
		[HideInInspector] public WeaponModule weaponMod;
		[HideInInspector] public AnimationModule animationMod;
		[HideInInspector] public InventoryModule inventory;
		[HideInInspector] public StatsModule stats;
		[HideInInspector] public GUIModule gui;
		[HideInInspector] public CrewAcquisitionModule crewAcquisition;
		[HideInInspector] public DungenCharacter dungenCharacter;
		[HideInInspector] public BehaviorModifierModule behaviorModifier;
		[HideInInspector] public SanityModule sanity;

		[HideInInspector]
		private CrewOccludeeModule[] occludees;

		[System.NonSerialized] private CrewOccludeeModule _occludee;

		[HideInInspector] public FlashLightModule flashLight;
		[HideInInspector] public LOSDependentRendererModule losDependentRenderer;
		[HideInInspector] public FOWAgentModule fow;

		public CrewOccludeeModule occludee
		{
			get
			{
				// When the cached occludee is missing or inactive, every child occludee is scanned
				// and the last active one wins. If none is active, the previous value is kept, so
				// the result can still be inactive or null.
				if(_occludee == null || (_occludee != null && !_occludee.gameObject.activeInHierarchy))
				{
					for (int i = 0; i < occludees.Length; i++) 
					{
						if(occludees[i].gameObject.activeInHierarchy)
						{ _occludee = occludees[i]; }
					}
				}

				return _occludee;
			}
		}

		#region Unity Events
		protected override void Awake()
		{
			base.Awake();

			componentDict = new Dictionary<System.Type, Component>();

			Collider = GetComponent<CapsuleCollider>();
			Rigidbody = GetComponent<Rigidbody>();
			controller = GetComponent<CharacterController>();
			behavior = GetComponent<BasicBehaviors>();
			agent = GetComponent<MovableAgent>();
			los_Manager = GetComponentInChildren<LoSManager>();
			worryMod = GetComponent<WorryModule>();
			weaponMod = GetComponent<WeaponModule>();
			animationMod = GetComponent<AnimationModule>();
            selectableMod = GetComponent<Selectable>();
			inventory = GetComponent<InventoryModule>();
			stats = GetComponent<StatsModule>();
			gui = GetComponent<GUIModule>();
			renderers = GetComponentsInChildren<SkinnedMeshRenderer>();

			crewAcquisition = GetComponent<CrewAcquisitionModule>();

			// The behaviour component serves as this entity's destructable, so it is null when no
			// BasicBehaviors is present.
			destructable = behavior;

			// Passing true includes inactive children, which the occludee property needs when it
			// switches between them.
			occludees = GetComponentsInChildren<CrewOccludeeModule>(true);

			dungenCharacter = GetComponent<DungenCharacter>();
			hearingMod = GetComponent<HearingModule>();
			hearableMod = GetComponent<HearableModule>();
			behaviorModifier = GetComponent<BehaviorModifierModule>();
			sanity = GetComponent<SanityModule>();

			flashLight = GetComponentInChildren<FlashLightModule>();
			losDependentRenderer = GetComponent<LOSDependentRendererModule>();
			fow = GetComponent<FOWAgentModule>();
		}

		public override void RemoveFromAllLOS()
		{
			if(sanity != null)
			{ sanity.ImpactfulDeath(thingsThatSeeMe.ToArray()); }

			base.RemoveFromAllLOS();
		}
		#endregion
		#region Utility Methods

		public T GetModule<T>() where T : Component
		{
			if(componentDict.ContainsKey(typeof(T)))
			{
				if(componentDict[typeof(T)] == null)
				{ componentDict[typeof(T)] = GetComponent<T>(); }
			}
			else
			{
				componentDict.Add(typeof(T), GetComponent<T>());
			}

			return componentDict[typeof(T)] as T;
		}

		/// <summary>
		/// Unlike GetModule this is uncached, accepts any type and checks only this GameObject.
		/// </summary>
		public bool Has<T>()
		{ return GetComponent(typeof(T)) != null; }
		#endregion
	}
}
