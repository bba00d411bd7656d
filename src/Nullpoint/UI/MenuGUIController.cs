/*
 * Base menu controller: Activate shows the menu, optionally at a given position, and a focus menu
 * first claims its focusLayer blocker through MenuGUIManager. Dismiss releases that blocker and
 * hides the menu.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
	public class MenuGUIController : MonoBehaviour {

		[Tooltip("If a Focus Menu is active, any Clicks not on the Menu are treated as dismissals.")]

		public bool IsFocusMenu;//whether this is the only interactible UI on screen

		public ClickBlockerLayer focusLayer;

		public void Activate()
	    {
            // The blocker is claimed before the menu is shown. If this same menu already owns the
            // layer, the manager dismisses it first, then re-shows the blocker, and the next line
            // enables the menu again.
            if (IsFocusMenu)
            {
                MenuGUIManager.current.ActivateBlocker(this);
            }
            gameObject.SetActive(true);
	    }

	    public void Activate(Vector3 rectPos)
	    {
	        if (IsFocusMenu)
	        {
                MenuGUIManager.current.ActivateBlocker(this);
            }
            transform.position = rectPos;
            gameObject.SetActive(true);
        }

	    public virtual void Dismiss()
	    {
	        // Acts only on an active menu, so a second Dismiss call does not release the blocker
	        // again.
	        if (gameObject.activeSelf)
	        {
	            if (IsFocusMenu)
	            {
                    MenuGUIManager.current.DismissBlocker(focusLayer);
	            }
	            gameObject.SetActive(false);
	        }
	    }
	}
}
