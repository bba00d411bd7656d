/*
 * Extends Unity's StandaloneInputModule with configurable key groups. Each update, it records
 * whether any multi-select modifier is held and exposes the result through MultiSelect and the
 * static Instance. ShouldActivateModule also wakes the module when a modifier is pressed or
 * released, when a pause, lock or debugger key goes down, or after ForceActivationThisFrame.
 * Process then runs normal event handling, toggles the pause menu on a pause key, and hands the
 * debugger keys to GameManager.
 */
using RENNOTIA.Nullpoint.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.UI
{
    public class NullpointInputModule : StandaloneInputModule
    {
        [SerializeField]
        private KeyCode[] _multiSelectModifiers;

        [SerializeField]
        private KeyCode[] _pauseKeys;

        [SerializeField]
        private KeyCode[] _lockKeys;

        [SerializeField]
        private KeyCode[] _debuggerKeys;

        private bool _forceActivation = false;

        public static NullpointInputModule Instance { get; private set; }

        public bool MultiSelect { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        public override void UpdateModule()
        {
            base.UpdateModule();
            // Refreshed after the base update, so MultiSelect reflects the keys held during the
            // current frame.
            MultiSelect = IsAnyKey(_multiSelectModifiers);
        }

        public override bool ShouldActivateModule()
        {
            // The flag is read and then cleared, so each ForceActivationThisFrame call forces at
            // most one activation check.
            bool forceActivation = _forceActivation;

            _forceActivation = false;

            // Conditions are evaluated left to right and stop at the first true one; a forced
            // activation skips every key query.
            return forceActivation
                || HasAnyKeyChanged(_multiSelectModifiers)
                || IsAnyKeyDown(_pauseKeys)
                || IsAnyKeyDown(_lockKeys)
                || IsAnyKeyDown(_debuggerKeys)
                || base.ShouldActivateModule();
        }

        public override void Process()
        {
            base.Process();

            if (IsAnyKeyDown(_pauseKeys))
            {
                GameManager.current.MenuManager.TogglePauseMenu();
            }

            // Called on every Process with the whole debugger key array; GameManager decides what
            // those keys do.
            GameManager.current.ToggleDebugger(_debuggerKeys);
        }

        public void ForceActivationThisFrame()
        {
            _forceActivation = true;
        }

        private static bool IsAnyKey(KeyCode[] keys)
        {
            for (int i = 0; i < keys.Length; ++i)
            {
                if (Input.GetKey(keys[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsAnyKeyDown(KeyCode[] keys)
        {
            for (int i = 0; i < keys.Length; ++i)
            {
                if (Input.GetKeyDown(keys[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsAnyKeyUp(KeyCode[] keys)
        {
            for (int i = 0; i < keys.Length; ++i)
            {
                if (Input.GetKeyUp(keys[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True on any frame in which some key in the set was pressed or released, but not while it
        /// is merely held.
        /// </summary>
        private static bool HasAnyKeyChanged(KeyCode[] keys)
        {
            return IsAnyKeyDown(keys) || IsAnyKeyUp(keys);
        }
    }
}
