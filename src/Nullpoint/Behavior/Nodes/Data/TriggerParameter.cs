/*
 * Fires the named Animator trigger; it carries no value, so it derives from the non-generic base.
 */
using UnityEngine;


namespace RENNOTIA.Nullpoint.Behavior.Nodes.Data
{
	public class TriggerParameter : AnimatorParameter
	{
		public TriggerParameter() : base()
		{
		}


		public override void PushParameter(Animator animator)
		{
			animator.SetTrigger(this.name);
		}
	}
}
