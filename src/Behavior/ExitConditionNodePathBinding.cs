/*
 * Concrete, serializable NodePathBinding mapping ExitConditionBehaviorNode keys to child indices,
 * with an explicit parameterless constructor.
 */
using System;
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.Runtime;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior
{
	[Serializable]
	public class ExitConditionNodePathBinding : NodePathBinding<ExitConditionBehaviorNode>
	{
		public ExitConditionNodePathBinding() {}
	}
}
