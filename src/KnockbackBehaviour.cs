/*
 * An Animator state behaviour that stops the entity's agent from turning while the knockback state
 * plays. On exit it restores turning and clears the "Knockback" bool.
 */
using UnityEngine;
using RENNOTIA.Nullpoint;

public class KnockbackBehaviour : StateMachineBehaviour 
{
	private CompoundEntity _entity;

	private CompoundEntity GetEntity(Animator animator)
	{
		// The CompoundEntity is cached after the first lookup that finds one. A null result is
		// looked up again on each call.
		if(_entity != null)
		{ return _entity; }

		_entity = animator.gameObject.GetComponent<CompoundEntity>();
		return _entity;
	}

	private bool HasAgent(Animator animator)
	{
		return GetEntity(animator) != null && GetEntity(animator).agent != null;
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(HasAgent(animator))
		{
			GetEntity(animator).agent.DisableTurning();
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		if(HasAgent(animator))
		{
			GetEntity(animator).agent.EnableTurning();
		}

		animator.SetBool("Knockback", false);
	}
}
