/*
 * Moves a lost crew member from dormant to acquired. Awake registers the entity with LevelDirector
 * as lost crew. SetAcquirable hides and disables it and spawns a CrewMemberIEO to interact with.
 * AcquireInProgress turns on fog-of-war and occlusion tracking, and Acquire restores selection,
 * layers, colliders, line of sight and GUI, removes the entity from the lost-crew list and opens
 * the new-survivor menu. ForceAcquire skips the interaction by invoking the IEO's completion
 * delegate directly.
 */
using System;
using UnityEngine;

using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Actions;

namespace RENNOTIA.Nullpoint.Modules
{
    public class CrewAcquisitionModule : BaseModule
    {
		public CrewMemberIEO IEO { get; private set; }
		public System.Action Acquired = null;
		/// <summary>
		/// acquired and acquireInProcess are read by CrewAgentBehaviors to pick the default command
		/// action.
		/// </summary>
		public bool acquired = false;
		public bool acquireInProcess = false;

        public GameObject CrewMemberIEOPrefab;

		protected override void Awake() {
            base.Awake();
            LevelDirector.Instance.AddLostCrew(Entity);
        }

        /// <summary>
        /// Needs SetAcquirable to have created the IEO and a subscriber on InteractionComplete;
        /// otherwise it logs an error and does nothing.
        /// </summary>
        public void ForceAcquire()
        {
            if(IEO == null)
            {
                ActionDebugger.LogError(Entity.behavior, this, "'{0}' CrewAcquisitionModule could not be force acquired because the CrewMemberIEO is null", RichTextName);
                return;
            }

            if(IEO.InteractionComplete == null)
            {
                ActionDebugger.LogError(Entity.behavior, this,
                    "'{0}' CrewAcquisitionModule could not be force acquired because the CrewMemberIEO '{1}' has not had its completion delegate subsribed to.",
                    RichTextName, IEO.RichTextName);
                return;
            }

            IEO.InteractionComplete();
        }

		public CrewMemberIEO SetAcquirable()
		{
            if(Entity.occludee != null)
            {
                Entity.occludee.Unregister();
            }
            else
            {
                Debug.LogWarning("No CrewOccludeeModule was found on this Entity.", Entity);
            }
			// The entity becomes unselectable and invisible on the Default layer, with colliders,
			// hitbox and GUI off, so it can be reached only through the spawned IEO.
			Entity.selectableMod.SetSelectable(false);
            gameObject.layer = Layer.Default;
            Entity.ChangeVisibilityLayer(VisibleEntity.Invisible);

            if(Entity.controller != null)
            {
                Entity.controller.enabled = false;
            }
            if(Entity.Collider != null)
            {
                Entity.Collider.enabled = false;
            }
            
            // Line of sight is initialized, then hidden and blind until Acquire sets it to
            // standard.
            Entity.los_Manager.Initialize();
            Entity.los_Manager.SetDisplayLOS(false, false);
            Entity.los_Manager.SetToBlind();
            
            Entity.hitbox.Collider.enabled = false;
            Entity.gui.enabled = false;

			// Spawned at the entity's pose; if the prefab lacks CrewMemberIEO this returns null
			// and IEO stays null, so ForceAcquire will refuse.
			GameObject go = Instantiate(CrewMemberIEOPrefab, transform.position, transform.rotation);
			IEO = go.GetComponent<CrewMemberIEO>();
			if(IEO == null)
            {
                Debug.LogError("Couldn't locate CrewMemberIEO");
                return null;
            }
            IEO.Initialize(Entity);
			return IEO;
        }

		public void AcquireInProgress()
		{
			acquireInProcess = true;
			if(Entity.fow != null)
			{
				Entity.fow.Activate();
			}
            if(Entity.occludee != null)
            {
                Entity.occludee.Register();
            }
            else
            {
                Debug.LogWarning("Could not register CrewOccludeeModule because it was not found for the Entity.", Entity);
            }
		}

		public void Acquire()
		{
            // Makes sure fog-of-war and occlusion registration happen even when Acquire is reached
            // without AcquireInProgress.
            if(!acquireInProcess) {AcquireInProgress(); }
			gameObject.name = "Crew Member " + Entity.stats.Name;
			acquired = true;
			Entity.selectableMod.SetSelectable(true);
			gameObject.layer = Layer.Entity;

			Entity.ChangeVisibilityLayer(Visibility.Crew);

			Entity.hitbox.Collider.enabled = true;
            // Entity.Collider takes precedence; the controller is enabled again only when there is
            // no collider.
            if(Entity.Collider != null)
            {
                Entity.Collider.enabled = true;
            }
            else if(Entity.controller)
            {
                Entity.controller.enabled = true;
            }

			Entity.los_Manager.OptimizeCollisions();
			Entity.los_Manager.SetDisplayLOS(true, true);
			Entity.los_Manager.SetToStandard();
			Entity.gui.enabled = true;
            LevelDirector.Instance.RemoveLostCrew(Entity);
            GameManager.current.MenuManager.ActivateNewSurvivorMenu(Entity);
		}
    }
}
