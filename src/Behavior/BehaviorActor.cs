/*
 * Steps one actor through a behavior graph: EnterHead starts at the entry node and returns its
 * action, and ExitAction follows a satisfied exit condition to the next node and installs that
 * node's action.
 */
using System;
using Pathfinding;
using LanleVan.Vignette.Runtime;
using UnityEngine;

namespace RENNOTIA.Behavior
{
	public class BehaviorActor : VignettePlayer
	{
		IBehaviorActor actor;
		BehaviorGraph graph;
		BehaviorNode currentNode;

		public BehaviorActor(IBehaviorActor actor, BehaviorGraph graph)
		{
			this.actor = actor;
			this.graph = graph;

			graph.Initialize();
		}

		public BehaviorAction EnterHead()
		{
			Debug.Log($"BehaviorActor '{actor.Name}' Entering Head.");

			currentNode = graph.Entry as BehaviorNode;
			if (currentNode == null)
			{
				throw new Exception("Could not find root BehaviorNode");
			}

			return currentNode.Enter(actor, null);
		}

		public void ExitAction(BehaviorExitCondition exitCondition, object context)
		{
			// EnterHead must run first, since currentNode is null until then.
			currentNode = currentNode.Exit(actor, exitCondition, context);
			actor.CurrentAction.Override(currentNode.Enter(actor, context));
		}
	}
}
