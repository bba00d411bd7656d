/*
 * When an attack state is exited, raises the weapon module's AttackComplete event, but only if
 * that state's layer has non-zero weight.
 */
using RENNOTIA.Nullpoint;
using UnityEngine;

namespace RENNOTIA.Nullpoint.MecanimBehaviours
{
    public class AttackBehaviour : StateMachineBehaviour
    {
        private CompoundEntity _entity;
        /// <summary>
        /// Caches the first lookup and reuses it on later calls, so one instance stays tied to the
        /// first animator it sees.
        /// </summary>
        private CompoundEntity GetCompoundEntity(Animator animator)
        {
            if (_entity != null) return _entity;
            _entity = animator.GetComponent<CompoundEntity>();
            return _entity;
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Exits on layers faded to zero weight are ignored, so an invisible attack state does
            // not report completion.
            if (animator.GetLayerWeight(layerIndex) > Mathf.Epsilon)
            {
                CompoundEntity entity = GetCompoundEntity(animator);
                if (entity != null)
                {
                    entity.weaponMod.AttackComplete?.Invoke();
                }
            }
        }
    }
}
