/*
 * Does nothing while it runs: Update is empty, no state is kept and IsChainable reports false.
 */
using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Actions
{

	public class IdleAction : CommandAction<BasicBehaviors>
	{
		public IdleAction(BasicBehaviors owner) : base(owner) { }

		public override bool IsChainable
		{
			get { return false; }
		}

		public override void Update() { }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            CommandAction.ValidateTransition<IdleAction>(action);
        }
    }
}
