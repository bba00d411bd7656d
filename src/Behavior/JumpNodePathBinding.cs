/*
 * Concrete, serializable NodePathBinding mapping BehaviorJumpNode keys to child indices, with a
 * parameterless constructor.
 */
using System;
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.Runtime;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior
{
	[Serializable]
	public class JumpNodePathBinding : NodePathBinding<BehaviorJumpNode>
	{
		public JumpNodePathBinding() {}
	}
}
