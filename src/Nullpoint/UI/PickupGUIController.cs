/*
 * Drives a floating label's canvas and animator from a visibility count that a PickupIEO reports
 * through its VisibilityUpdated event. Initialize makes the first subscription. After that,
 * OnEnable subscribes again and OnDisable unsubscribes, so the handler follows the component's
 * enabled state. The show flag acts as a master switch over both the canvas and the hover
 * elements.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class PickupGUIController : MonoBehaviour
    {
        [Header("GUI Reference")]
        public Text DisplayText;
        public PickupIEO IEOReference;
        public Animator VisibilityToggle;
        public GameObject MouseOverElements;
        private Canvas canvas;
        private bool initialized;
        /// <summary>
        /// Starts true, so the label may appear until Show(false) is called. Start copies this
        /// value into the canvas.
        /// </summary>
        private bool show = true;

        public void Show(bool show)
        {
            this.show = show;
            // Passing 0 when switched off forces the hide branch. For example, Show(true) with
            // VisibilityCount 2 enables the canvas and replays the fade-in.
            OnVisibilityUpdated(show ? IEOReference.VisibilityCount : 0);
        }

        private void Awake()
        {
            canvas = GetComponent<Canvas>();
        }

        // Use this for initialization
        void Start()
        {
            if(VisibilityToggle == null)
            {
                Debug.LogError("PickupGUIController: No Animator selected to toggle item Visibility.");
                return;
            }
            // Reached only when an Animator is assigned.
            canvas.enabled = show;
        }

        //Initialize manually to avoid unusual timing behavior with enable/start
        public void Initialize()
        {
            if (initialized)
                return;
            if (IEOReference != null)
            {
                IEOReference.VisibilityUpdated += OnVisibilityUpdated;
            }
            initialized = true;
        }

        private void OnEnable()
        {
            SetMouseOverVisible(false);
            // Until Initialize runs, nothing is subscribed here. Initialize makes the first
            // subscription itself.
            if (!initialized)
                return;
            if (IEOReference != null)
            {
                IEOReference.VisibilityUpdated += OnVisibilityUpdated;
            }
            
        }

        private void OnDisable()
        {
            if (IEOReference != null)
            {
                IEOReference.VisibilityUpdated -= OnVisibilityUpdated;
            }
        }

        public void SetMouseOverVisible(bool Visible)
        {
            // Hiding is always allowed, but showing is refused while the label is switched off.
            if (Visible && !show)
                return;
            MouseOverElements.SetActive(Visible);
        }

        public void SetNameTag(string name)
        {
            DisplayText.text = name;
        }

        void OnVisibilityUpdated(int visibilityCount)
        {
            // Any count above zero means visible, but only while show is true.
            if (visibilityCount > 0 && show)
            {
                canvas.enabled = true;
                VisibilityToggle.SetTrigger("ResetFadeIn");
            }
            else
            {
                canvas.enabled = false;
                VisibilityToggle.SetTrigger("NotVisible");
            }
        }

        public void Update()
        {
        }
    }
}
