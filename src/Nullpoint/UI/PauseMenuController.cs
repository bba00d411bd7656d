/*
 * Pause menu whose lifetime follows its enabled state. Enabling requests a pause under the
 * PauseMenu token, clears CrewInputController's use-on mode, resets to the main panel, syncs the
 * volume slider with AudioListener.volume, and switches the cursor to menu state. Disabling
 * releases the pause and restores the primary cursor. Close does not deactivate the object; it
 * blocks input and fires the Close animator trigger.
 */
using System.Diagnostics;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace RENNOTIA.Nullpoint.UI
{
    public class PauseMenuController : MenuGUIController
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private GameObject _mainPanel;
        [SerializeField] private GameObject _optionsPanel;
        [SerializeField] private Slider _volumeSlider;

        /// <summary>
        /// The trigger name is hashed once, so SetTrigger avoids a string lookup on each Close.
        /// </summary>
        private static readonly int CloseTrigger = Animator.StringToHash("Close");

        private void OnEnable()
        {
            GameManager.current.PauseManager.RequestPause(LockToken.PauseMenu);
            CrewInputController.current.ClearUseOnMode();
            _mainPanel.SetActive(true);
            _optionsPanel.SetActive(false);
            // normalizedValue maps the 0 to 1 listener volume onto the slider's own range.
            _volumeSlider.normalizedValue = AudioListener.volume;
            CursorManager.current.state = CursorManager.State.Menu;
        }

        private void OnDisable()
        {
            GameManager.current.PauseManager.RequestUnpause(LockToken.PauseMenu);
            CursorManager.current.state = CursorManager.State.Primary;
        }

        public void Restart()
        {
            GameManager.current.Reset();
        }

        public void Quit()
        {
            // Kill ends the process immediately, without Unity's normal application quit sequence.
            Process.GetCurrentProcess().Kill();
        }

        public void Close()
        {
            _canvasGroup.interactable = false;
            _animator.SetTrigger(CloseTrigger);
        }

        public void ShowOptions(bool value)
        {
            // Exactly one of the two panels is visible; true shows options and false returns to
            // the main panel.
            _mainPanel.SetActive(!value);
            _optionsPanel.SetActive(value);
        }

        public void SetVolume(float value)
        {
            // Clamped to 0 to 1; for example, 1.3 becomes 1 and -0.2 becomes 0.
            AudioListener.volume = Mathf.Clamp01(value);
        }
    }
}
