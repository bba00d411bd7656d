/*
 * Keeps its owner's entity from construction, but Update is empty and the class adds no start or
 * exit behavior of its own. It reports itself as chainable and acts only through the base
 * CommandAction.
 */
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.SimpleSelect;
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions
{
	public class RespawnAction : CommandAction<BasicBehaviors>
	{
        private CompoundEntity Entity;

		public RespawnAction(BasicBehaviors owner) : base(owner)
		{
			Entity = Owner.Entity;
		}

		public override bool IsChainable
		{
			get { return true; }
		}

		public override void Update() { }
	}
}
