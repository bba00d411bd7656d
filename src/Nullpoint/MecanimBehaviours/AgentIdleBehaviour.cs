/*
 * Clears any pending Knockback and Flinch triggers on entering idle, so a trigger set earlier
 * cannot fire later.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.MecanimBehaviours
{
    public class AgentIdleBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.ResetTrigger("Knockback");
            animator.ResetTrigger("Flinch");
        }
    }
}
