/*
 * An Animator state behaviour that, on state enter or exit, resets the configured triggers and
 * sets the configured bools whose event type matches. It can be limited to running only when its
 * layer's weight is above epsilon.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.MecanimBehaviours
{
	[System.Serializable]
	public class VariableSettingData
	{
		public string variableName;
		public TriggerType stateEventType;
	}

	[System.Serializable]
	public class BoolVariableSettingData : VariableSettingData
	{
		public bool boolValue;
	}

	public class VariableSetterBehaviour : StateMachineBehaviour 
	{
		public VariableSettingData[] triggers;
		public BoolVariableSettingData[] bools;
		public bool checkLayerWeight;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// With checkLayerWeight set, a layer at zero weight applies none of its settings.
			if(!checkLayerWeight || (checkLayerWeight && animator.GetLayerWeight(layerIndex) > Mathf.Epsilon))
			{
				CheckTriggers(animator, TriggerType.OnEnter);
				CheckBools(animator, TriggerType.OnEnter);
			}
		}

		private void CheckBools(Animator animator, TriggerType targetType)
		{
			for(int i = 0; i < bools.Length; i++)
			{
				if(bools[i].stateEventType == targetType)
				{
					animator.SetBool(bools[i].variableName, bools[i].boolValue);
				}
			}
		}

		private void CheckTriggers(Animator animator, TriggerType targetType)
		{
			for(int i = 0; i < triggers.Length; i++)
			{
				if(triggers[i].stateEventType == targetType)
				{
					// Triggers listed here are reset, not set, which clears any pending trigger of
					// that name.
					animator.ResetTrigger(triggers[i].variableName);
				}
			}
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
		{
			if(!checkLayerWeight || (checkLayerWeight && animator.GetLayerWeight(layerIndex) > Mathf.Epsilon))
			{
				CheckTriggers(animator, TriggerType.OnExit);
				CheckBools(animator, TriggerType.OnExit);
			}
		}
	}
}
