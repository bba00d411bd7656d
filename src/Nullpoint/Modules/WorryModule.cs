/*
 * Keeps a worry level between 0 and MaxWorry. Each frame, it jumps to the maximum if line of sight
 * shows anything in the mask, then decays linearly, then is written to the animator's Worry float.
 * Because decay follows the refill, a unit that keeps seeing a target reports MaxWorry minus one
 * frame's decay: 10 - 1 * 0.02 = 9.98.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(CompoundEntity))]
    public class WorryModule : BaseModule
    {
        [Tooltip("Entities on the following layers will generate worry when in LoS.")]
        [EnumFlags]
        public Visibility WorryVisiblityMask;

        [Tooltip("How quickly this unit's worry level decays over time.")]
        public float WorryDecayRate = 1.0f;

        [Tooltip("The maximum Worry level this unit can have.")]
        public float MaxWorry = 10.0f;

        float _worryLevel;

        AnimationModule _animMod;
        CompoundEntity _entity;
        LoSManager _losManager;

        void Start()
        {
            _entity = GetComponent<CompoundEntity>();
            _animMod = _entity.animationMod;
            _losManager = _entity.los_Manager;
        }

        // Update is called once per frame
        void Update()
        {
            UpdateLoSWorry();
            UpdateWorryDecay();
            UpdateAnimations();
        }

        void UpdateLoSWorry()
        {
            if (_losManager.CanSee(WorryVisiblityMask))
            {
                AddWorry(MaxWorry);
            }
        }

        void UpdateAnimations()
        {
            _animMod.AgentAnimator.SetFloat("Worry", _worryLevel);
        }

        void UpdateWorryDecay()
        {
            _worryLevel -= WorryDecayRate * Time.deltaTime;
            _worryLevel = Mathf.Max(_worryLevel, 0);
        }

        /// <summary>
        /// Capped at MaxWorry. A negative argument can push the level below 0 until the next decay
        /// step clamps it.
        /// </summary>
        public void AddWorry(float worry)
        {
            _worryLevel += worry;
            _worryLevel = Mathf.Min(_worryLevel, MaxWorry);
        }
    }
}
