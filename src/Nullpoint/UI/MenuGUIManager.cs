/*
 * Singleton manager that instantiates each menu prefab once in Awake as a hidden child, then
 * routes activation requests to those pooled controllers. It also owns the click blockers. Each
 * entry pairs a ClickBlockerLayer with a blocker object and records the focus menu currently on
 * it. Claiming a layer dismisses the menu already holding it, and releasing a layer hides its
 * blocker. Only the item, crew and pause menus are registered in the list that IsFocusMenuActive
 * checks. Other scripts reach the manager through the static current field, which is set in Awake.
 */
using System;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    [Serializable]
    public class ClickBlockerData
    {
        public ClickBlockerLayer layer;
        public GameObject blocker;
        /// <summary>
        /// Runtime-only owner of the layer. DismissBlocker resets it to null when it hides the
        /// blocker.
        /// </summary>
        [NonSerialized]public MenuGUIController currentMenu;
    }
    public class MenuGUIManager : MonoBehaviour
    {
        [HideInInspector]
        public static MenuGUIManager current;

        public GameObject ItemMenuPrefab;
        public GameObject StartMenuPrefab;
        public GameObject ResetMenuPrefab;
        public GameObject SuccessMenuPrefab;
        [SerializeField]private GameObject _crewMenuPrefab;
        [SerializeField] private GameObject NewSurvivorMenuPrefab;
        [SerializeField] private GameObject PauseMenuPrefab;
        
        
        [SerializeField] private ClickBlockerData[] ClickBlockers;

        private ItemMenuGUIController itemMenu;
        private StartMenuController startMenu;
        private ResetMenuController resetMenu;
        private SuccessMenuController successMenu;
        private CrewMenuGUIController _crewMenu;
        private NewSurvivorGUIController _newSurvivorMenu;
        private PauseMenuController _pauseMenu;
        /// <summary>
        /// Consulted only by IsFocusMenuActive, so unregistered menus such as start, reset, success
        /// and new survivor never count as active focus menus.
        /// </summary>
        private List<MenuGUIController> menus = new List<MenuGUIController>();

        public bool IsFocusMenuActive()
        {
            for (int i = 0; i < menus.Count; i++)
            {
                // Returns true on the first registered menu that is both flagged as a focus menu
                // and currently active and enabled.
                if (menus[i].IsFocusMenu && menus[i].isActiveAndEnabled) return true;
            }
            return false;
        }

        void Awake()
	    {
	        current = this;
            // Every blocker starts hidden, before any menu can claim one.
            HideAllBlockers();
            
	        itemMenu = PoolMenu<ItemMenuGUIController>(ItemMenuPrefab);
	        menus.Add(itemMenu);
            
            startMenu = PoolMenu<StartMenuController>(StartMenuPrefab);
            resetMenu = PoolMenu<ResetMenuController>(ResetMenuPrefab);
            successMenu = PoolMenu<SuccessMenuController>(SuccessMenuPrefab);

            _crewMenu = PoolMenu<CrewMenuGUIController>(_crewMenuPrefab);
            menus.Add(_crewMenu);

            _newSurvivorMenu = PoolMenu<NewSurvivorGUIController>(NewSurvivorMenuPrefab);

            _pauseMenu = PoolMenu<PauseMenuController>(PauseMenuPrefab);
            menus.Add(_pauseMenu);
        }
        
        private void HideAllBlockers()
        {
            for (int i = 0; i < ClickBlockers.Length; i++)
            {
                ClickBlockers[i].blocker.SetActive(false);
            }
        }
        
        public void ActivateBlocker(MenuGUIController menu)
        {
            // Non-focus menus and layers with no matching entry leave all blockers unchanged.
            if (!menu.IsFocusMenu) return;
            var blocker = GetAssociatedBlocker(menu.focusLayer);
            if (blocker != null)
            {
                if (blocker.currentMenu != null)
                {
                    // The previous owner's Dismiss calls DismissBlocker, which hides the blocker
                    // and clears currentMenu. That is why the blocker is re-shown and reassigned
                    // afterwards.
                    blocker.currentMenu.Dismiss();
                }
                blocker.blocker.SetActive(true);
                blocker.currentMenu = menu;
            }
        }

        public  void DismissBlocker(ClickBlockerLayer layer)
        {
            
            var blocker = GetAssociatedBlocker(layer);
            if (blocker != null)
            {
                // Clears only a visible blocker, whichever menu owns it.
                if (blocker.blocker.activeSelf)
                {
                    blocker.blocker.SetActive(false);
                    blocker.currentMenu = null;
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first entry whose layer matches, or null if none does.
        /// </summary>
        private ClickBlockerData GetAssociatedBlocker(ClickBlockerLayer layer)
        {
            for (int i = 0; i < ClickBlockers.Length; i++)
            {
                if (ClickBlockers[i].layer == layer) return ClickBlockers[i];
            }

            return null;
        }

        /// <summary>
        /// Instantiates a prefab and returns its T component, parented under this manager and
        /// inactive. If the component is missing, it logs an error, destroys the instance and
        /// returns null, which is why the Initialize and Activate methods check for null.
        /// </summary>
        private T PoolMenu<T>(GameObject prefab) where T : MenuGUIController, new()
	    {
	        GameObject go = Instantiate(prefab);
	        var controller = go.GetComponent<T>();
	        if (controller == null)
	        {
	            Debug.LogError("Menu GUI Manager's Menu prefab has no ItemMenuGUIController component. Cleaning up Prefab.");
	            Destroy(go);
	        }
	        else
	        {
	            // Passing false keeps the prefab's local position, rotation and scale relative to
	            // the new parent instead of preserving world placement.
	            go.transform.SetParent(transform,false);
	            go.SetActive(false);

	            return controller;
	        }

	        return null;
	    }

	    public void ActivateItemMenu(Vector3 rectPos, CompoundEntity Entity, Inventory.InventorySlot slot)
	    {
	        itemMenu.Activate(rectPos, Entity, slot);
	    }

	    public void DismissItemMenu()
	    {
            itemMenu.Dismiss();
	    }

	    /// <summary>
	    /// Parameterless wrappers around TryExitBlockerMenu for fixed layers.
	    /// </summary>
	    public void TryExitPauseBlockerMenu()
	    {
	        TryExitBlockerMenu(ClickBlockerLayer.Pause);
	    }

	    public void TryExitPortraitBlockerMenu()
	    {
	        TryExitBlockerMenu(ClickBlockerLayer.Portrait);
	    }

	    /// <summary>
	    /// Dismisses whichever menu owns the layer's blocker; does nothing when the layer has no
	    /// entry or no owner.
	    /// </summary>
	    public void TryExitBlockerMenu(ClickBlockerLayer layer)
	    {
	        var blocker = GetAssociatedBlocker(layer);
	        if (blocker != null && blocker.currentMenu != null)
	        {
	            blocker.currentMenu.Dismiss();
	        }
	    }

	    public void InitializeStartScreen()
	    {
	        if (startMenu != null)
	        {
	            startMenu.Activate();
	        }
	    }

	    public void InitializeResetScreen()
	    {
	        if (resetMenu != null)
	        {
	            resetMenu.Activate();
	        }
        }

	    public void InitializeSuccessScreen()
	    {
	        if (successMenu != null)
	        {
	            successMenu.Activate();
	        }
        }

        public void TogglePauseMenu()
        {
            // Uses UnityEngine.Object's boolean conversion, so a missing or destroyed menu is
            // skipped. Closing goes through PauseMenuController.Close, not Dismiss.
            if (_pauseMenu)
            {
                if (_pauseMenu.isActiveAndEnabled)
                {
                    _pauseMenu.Close();
                }
                else
                {
                    _pauseMenu.Activate();
                }
            }
        }
        
        public void ActivateNewSurvivorMenu(CompoundEntity crewEntity)
	    {
	        // Frees the portrait layer before the new survivor menu opens.
	        TryExitPortraitBlockerMenu();
	        if (_newSurvivorMenu != null)
	        {
	            _newSurvivorMenu.Activate(crewEntity);
            }
	    }

        public void ActivateCrewMenu(CompoundEntity crewEntity) { if (_crewMenu != null) _crewMenu.Activate(crewEntity);}
    }
}
