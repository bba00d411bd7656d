/*
 * Shows one effect object per state, because the array is indexed by the States enum value.
 * Element 0 is active in Entry and element 1 in Used.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public class IEOEffectController : MonoBehaviour
    {
        public enum States
        {
            Entry,
            Used
        }

        [SerializeField] private GameObject[] _effectsByState;

        [SerializeField] private States _state;
        public States State { get => _state; set => SetState(value); }

        private void Start()
        {
            // Applied at Start and in the editor by OnValidate, so the serialized state is shown
            // before any assignment.
            SetState(_state);
        }

        private void SetState(States value)
        {
            _state = value;
            if (_effectsByState == null || _effectsByState.Length <= 0) return;
            for (var i = 0; i < _effectsByState.Length; i++)
            {
                // Null elements are skipped, and elements beyond the enum range are always
                // deactivated.
                if (_effectsByState[i]) _effectsByState[i].SetActive((int)_state == i);
            }
        }

        private void OnValidate()
        {
            SetState(_state);
        }
    }
}
