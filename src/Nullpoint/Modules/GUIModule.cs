/*
 * Builds and feeds an entity's floating GUI and its portrait. Start creates GUIPrefab under
 * GUIMountPosition, pushes the inspector settings into its GUIController, then asks the
 * GameManager's portrait manager for a portrait when RegisterGUIPortrait is set. Interaction calls
 * are passed on to the GUIController and quietly skipped when the prefab had none.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(CompoundEntity))]
    public class GUIModule : BaseModule
    {
        /// <summary>
        /// Stays null if Start found no portrait manager or has not run yet; RegisterPortrait and
        /// UnRegisterPortrait use it without checking.
        /// </summary>
        private GUIPortraitManager manager;
        private PortraitController myPortrait;
        private GUIController myGUI;

        public Transform GUIMountPosition;
        public GameObject GUIPrefab;

        #region Public Settings
        [Header("Portrait Settings: ")]
        [Tooltip("Register a nameplate in the user's interface.")]
        public bool RegisterGUIPortrait = true;

        [Header("Settings pushed to GUI Controller:")]
        public GUIElementDisplayType DisplayName;
        public GUIElementDisplayType DisplayHealth;

        [Header("Standard GUI Settings:")]
        public bool ShowGUI = true;
        [Tooltip("Should the Health bar appear when damaged? This setting overrides the Display Health Setting.")]
        public bool DisplayHealthOnDamageTaken = true;
        [Tooltip("How long should the health bar (and damage numbers) remain onscreen for after damage?")]
        public float DamageOnHealthTimeOut = 2f;

        [Tooltip("Displays Damage numbers when damage is taken. Uses DamageOnHealthTimeOut to gate visibility.")]
        public bool DisplayDamageNumbers = true;

        [Tooltip("Whether or not a context message should be displayed under the progress bar when interacting.")]
        public bool DisplayProgressText = true;

        #endregion Public Settings

        // Use this for initialization
        void Start()
        {
            // The GUI is built and configured before the manager check, so an entity still gets
            // its GUI when no portrait manager exists.
            GenerateGUIInstance();
            PushGUISettings();
            manager = GameManager.current.PortraitManager;
            if(manager == null)
            {
                Debug.LogError("No Game Manager detected in scene.");
                return;
            }
            if (RegisterGUIPortrait)
            {
                RegisterPortrait();
            }
        }

        /// <summary>
        /// Copies the current field values and reapplies them; does nothing before
        /// GenerateGUIInstance or when the prefab lacked a GUIController.
        /// </summary>
        public void PushGUISettings()
        {
            if (myGUI != null)
            {

                myGUI.DisplayName = DisplayName;
                myGUI.DisplayHealth = DisplayHealth;

                myGUI.DisplayHealthOnDamageTaken = DisplayHealthOnDamageTaken;
                myGUI.DamageOnHealthTimeOut = DamageOnHealthTimeOut;

                myGUI.DisplayDamageNumbers = DisplayDamageNumbers;

                myGUI.DisplayProgressText = DisplayProgressText;

                myGUI.ApplyGUISettings();
            }
        }

        void GenerateGUIInstance()
        {
            GameObject go = Instantiate(GUIPrefab);
            // Parented while keeping its world position, then snapped onto the mount point so it
            // follows the mount from there.
            go.transform.SetParent(GUIMountPosition, true);
            go.transform.position = GUIMountPosition.position;
            myGUI = go.GetComponent<GUIController>();
            if (myGUI != null)
            {
                // The owning entity is assigned before Initialize runs.
                myGUI.myCrewEntity = Entity;
                myGUI.Initialize();
            }
            else
            {
                Debug.LogError(gameObject.name + " is attempting to instantiate a GUI object that doesn't have a GUI Controller.");
            }
        }

        public void RegisterPortrait()
        {
            myPortrait = manager.GeneratePortrait(Entity);
        }

        public void UnRegisterPortrait()
        {
            manager.ClearPortrait(Entity);
            Debug.Log("Attempting to Unregister Portrait.");
        }

        public void StartNewInteraction()
        {
            if(myGUI != null)
            {
                myGUI.StartNewInteraction();
            }
        }

        /// <summary>
        /// success is passed through unchanged to the GUIController.
        /// </summary>
        public void CompleteInteraction(bool success)
        {
            if(myGUI != null)
            {
                myGUI.CompleteInteraction(success);
            }
        }

        public void SetInteractionProgress(float progress)
        {
            if(myGUI != null)
            {
                myGUI.SetInteractionProgress(progress);
            }
        }
    }
}
