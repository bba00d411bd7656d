/*
 * Concrete, serializable NodePathBinding mapping EvaluationBehaviorNode keys to child indices.
 */
using System;
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.Runtime;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior
{
	[Serializable]
	public class EvaluationNodePathBinding : NodePathBinding<EvaluationBehaviorNode>
	{

	} 

}
