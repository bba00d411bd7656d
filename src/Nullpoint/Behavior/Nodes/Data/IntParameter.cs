/*
 * Pushes its stored int to the Animator parameter of the same name through SetInteger.
 */
using UnityEngine;


namespace RENNOTIA.Nullpoint.Behavior.Nodes.Data
{
	public class IntParameter : AnimatorParameter<int>
	{
		public IntParameter() : base()
		{
		}

		public override void PushParameter(Animator animator)
		{
			animator.SetInteger(this.name, this.value);
		}
	}
}
