/*
 * Pushes its stored bool to the Animator parameter of the same name through SetBool.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Nodes.Data
{
	public class BoolParameter : AnimatorParameter<bool>
	{
		public BoolParameter() : base()
		{
		}

		public override void PushParameter(Animator animator)
		{
			animator.SetBool(this.name, this.value);
		}
	}
}
