/*
 * Something that runs a behavior graph: it holds the running action, supplies the action to fall
 * back to, and moves on through the graph when an exit condition of its action is satisfied.
 */
using UnityEngine;

namespace RENNOTIA.Behavior
{
	public interface IBehaviorActor
	{
		string Name { get; }
		/// <summary>
		/// The component that acts; used as the context of log messages.
		/// </summary>
		MonoBehaviour Implementor { get; }
		BehaviorAction CurrentAction { get; set; }

		BehaviorAction GetDefaultAction();
		void ExitAction(BehaviorExitCondition exitCondition, object context);
	}
}
