/*
 * Pushes its stored float to the Animator parameter of the same name through SetFloat.
 */
using UnityEngine;


namespace RENNOTIA.Nullpoint.Behavior.Nodes.Data
{
	public class FloatParameter : AnimatorParameter<float>
	{
		public FloatParameter() : base()
		{
		}


		public override void PushParameter(Animator animator)
		{
			animator.SetFloat(this.name, this.value);
		}
	}
}
