/*
 * Re-enables turning on the entity's agent when the animator leaves this state, and defers that
 * entity's standup through CrewManager when the crew size is zero.
 */
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;

public class HuddleToStandingBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CompoundEntity entity = animator.GetComponent<CompoundEntity>();
        entity.agent.EnableTurning();
        if (CrewManager.current.CrewSize == 0) CrewManager.current.DelayCrewMemberStandup(entity);
    }
}
