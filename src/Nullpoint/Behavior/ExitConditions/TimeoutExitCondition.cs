/*
 * Per-frame exit condition that adds frame time on each Evaluate and reports true once the total
 * reaches the exit time.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
	public class TimeoutExitCondition : NpExitCondition 
	{
		private float exitTime;
		private float t;

		public TimeoutExitCondition(float exitTime, ExitConditionBehaviorNode owner) : base( owner )
		{
			this.exitTime = exitTime;
			this.t = 0f;
		}


		public override EvaluationType EvaluationType 
		{ 
			get { return EvaluationType.Update; }
		}


		public override bool Evaluate(BehaviorAction action)
		{
			// Time advances only when Evaluate is called, so frames that are not evaluated do not
			// count. With an exitTime of 0 or less, the first call exits.
			this.t += Time.deltaTime;
			return this.t >= this.exitTime;
		}


		public override void Subscribe (BehaviorAction action)
		{
			base.Subscribe (action);
		}


		public override void Unsubscribe (BehaviorAction action)
		{
			
		}
	}
}
