/*
 * Eases a movable agent's speed toward a target speed at a fixed rate, one step per Update. It
 * completes the modifier only on an Update where the speed already equals the target.
 */
using UnityEngine;
using System;
using RENNOTIA.Behavior;
using RENNOTIA.Nullpoint.Modules;


namespace RENNOTIA.Nullpoint.Behavior 
{
	public class AgentSpeedModifier : BehaviorModifier 
	{
		private float targetSpeed = 1f;
		private float ratePerSecond = 1f;
		private RENNOTIA.Nullpoint.Modules.MovableAgent agent;
		[NonSerialized] private float t;

		public AgentSpeedModifier(float targetSpeed, float ratePerSecond, MovableAgent agent)
		{
			this.targetSpeed = targetSpeed;
			this.ratePerSecond = ratePerSecond;
			this.agent = agent;
		}


		public override void Activate (IModifyBehavior owner)
		{
			base.Activate (owner);
		}


		public override void Update ()
		{
			// The step scales with frame time, so the rate is in speed units per second.
			float delta = this.ratePerSecond * Time.deltaTime;

			// Example with speed 5, target 2, rate 4 and deltaTime 0.5, so delta is 2. The first
			// Update sets speed 3. The next gives max(1, 2), which clamps to 2. The one after
			// finds them equal and calls Complete.
			if ( this.agent.Speed > this.targetSpeed ) {
				this.agent.Speed = Mathf.Max( this.agent.Speed - delta, this.targetSpeed );
			}
			else if ( this.agent.Speed < this.targetSpeed ) {
				this.agent.Speed = Mathf.Min( this.agent.Speed + delta, this.targetSpeed );
			}
			else {
				this.Complete();
			}
		}


		public override string ToString ()
		{
			return string.Format ("{0} [Target Speed = {1}, Rate = {2}, Time = {3}", base.ToString(), targetSpeed, ratePerSecond, t);
		}
	}
}
