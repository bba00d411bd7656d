using UnityEngine;
using RENNOTIA.Nullpoint;

namespace RENNOTIA.Nullpoint.MecanimBehaviours
{
    public class AgentMoveBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // This is unity's recommended method for video blending. It also prevents
            // crewmembers from moving as a single block.
            animator.CrossFade("MoveBlend", 0.1f, 0, Random.value);
        }
    }
}
