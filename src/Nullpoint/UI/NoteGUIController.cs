/*
 * Shows and hides a note panel and fills its header text, optional header image and body from
 * NoteData. When an Animator is assigned, visibility is driven through its Visible and Invisible
 * triggers; otherwise PanelGroup is toggled directly. Optional sounds play on each change. A note
 * shown for a user is hidden in LateUpdate once that user moves more than LeashRange from the
 * transform passed to SetIEOPosition, so SetIEOPosition must be called before showing with a user.
 * Start hides the note while Initializing is still true, so no disappear sound plays at startup.
 */
using RENNOTIA.Nullpoint.Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace RENNOTIA.Nullpoint.UI
{
    public class NoteGUIController : MonoBehaviour
    {
        private bool Hidden = true;
        /// <summary>
        /// Stays true until Start's initial Hide finishes, muting the appear and disappear sounds
        /// until then.
        /// </summary>
        private bool Initializing = true;

        public Text Header;

        public Image HeaderImage;
        
        public Text Body;
        
        public AudioClip AppearSFX;
        
        public AudioClip DisappearSFX;

        public bool ScreenSpace;
        /// <summary>
        /// World-space distance beyond which the note auto-hides; only checked while a user is set.
        /// </summary>
        public float LeashRange = 2f;

        [Tooltip("Gameobject that is shown and hidden by the Note UI.")] 
        public GameObject PanelGroup;

        public Animator animGUI;
        
        private CompoundEntity user;

        private Transform IEOLocation;

        public bool IsHidden() { return Hidden; }

        public void SetIEOPosition(Transform ieo) {
            IEOLocation = ieo;
        }

        // Use this for initialization
        void Start () 
        {
            Hide();
            Initializing = false;
        }

        void LateUpdate()
        {
            if (!Hidden && user != null)
            {

                // For example, with LeashRange 2 and the user 2.5 units from the note's transform,
                // the note hides on this frame.
                if (Vector3.Distance(user.transform.position, IEOLocation.position) > LeashRange)
                {
                    Hide();
                }
            }
        }

        public void Hide()
	    {
	        Hidden = true;
	        // Clearing the user stops leash checks until the next Show that passes an entity.
	        user = null;

	        if (DisappearSFX != null && !Initializing)
	        {
	            GUIAudioManager.current.PlaySound(DisappearSFX);
	        }
            
	        if (animGUI != null)
	        {
                animGUI.SetTrigger("Invisible");
            }
	        else
	        {
	            PanelGroup.SetActive(false);
	        }
	    }

	    public void Show()
	    {
	        // The parameterless Show keeps the current user. After a Hide, that user is null, so
	        // no leash check runs.
	        Hidden = false;

            if (AppearSFX != null && !Initializing)
            {
                GUIAudioManager.current.PlaySound(AppearSFX);
            }
            
            if (animGUI != null)
            {
                animGUI.SetTrigger("Visible");
            }
            else
            {
                PanelGroup.SetActive(true);
            }
	    }
        
        public void Show(CompoundEntity usingEntity)
	    {
	        // The user is set before Show, so the leash check applies from the next LateUpdate.
	        SetUser(usingEntity);
	        Show();
	    }

	    public void ApplyNoteData(NoteData Data)
	    {
            //set the header text and image
	        if (Header != null)
	        {
	            Header.text = Data.HeaderText;
	        }

	        if (HeaderImage != null)
	        {
	            HeaderImage.sprite = Data.OptionalHeaderImage;

	            // The image object is hidden when NoteData supplies no sprite and shown otherwise.
	            if (HeaderImage.sprite == null)
	            {
	                HeaderImage.gameObject.SetActive(false);
	            }
	            else
	            {
	                HeaderImage.gameObject.SetActive(true);
	            }
	        }

            //set the body text
	        if (Body != null)
	        {
	            Body.text = Data.BodyText;
	        }
        }

        public void SetUser(CompoundEntity entity) { user = entity; }
    }
}
