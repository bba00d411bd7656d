/*
 * Menu shown for a new survivor. While enabled, it holds a pause request under its own lock token
 * and switches the cursor to menu state, then releases both when disabled. Activate shows the
 * menu, binds the survivor detail panel to the entity, and can focus the name field. Name validity
 * enables or disables the confirm button, and Return confirms only while that button is
 * interactable. Confirming simply dismisses the menu.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace RENNOTIA.Nullpoint.UI
{
    public class NewSurvivorGUIController : MenuGUIController
    {
        public bool BeginWithNameSelected;
        [SerializeField] private SurvivorDetailUI _survivorDetailUI;
        [SerializeField] private Button _confirm;

        protected void OnEnable()
        {
            // The pause request and its release in OnDisable use the same token, so they pair up
            // even if other systems hold their own pause requests.
            GameManager.current.PauseManager.RequestPause(LockToken.NewSurvivorMenu);
            CursorManager.current.state = CursorManager.State.Menu;
        }

        protected void OnDisable()
        {
            GameManager.current.PauseManager.RequestUnpause(LockToken.NewSurvivorMenu);
            CursorManager.current.state = CursorManager.State.Primary;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return) && _confirm.interactable)
            {
                Confirm();
            }
        }

        public void Activate(CompoundEntity crewEntity)
        {
            // The menu is shown first, which runs OnEnable and the pause, before the detail panel
            // is bound to the entity.
            Activate();
            _survivorDetailUI.SetEntity(crewEntity);

            if (BeginWithNameSelected)
            {
                _survivorDetailUI.SelectNameInput();
            }
        }

        public void OnSurvivorNameValid(bool valid)
        {
            _confirm.interactable = valid;
        }

        public void Confirm()
        {
            Dismiss();
        }
    }
    
}
