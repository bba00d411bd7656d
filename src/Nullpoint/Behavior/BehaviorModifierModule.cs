/*
 * Keeps at most one BehaviorModifier per concrete type for the entity and updates the active ones
 * every frame.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using System.Collections.Generic;
using System;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Behavior
{
    public class BehaviorModifierModule : BaseModule, IModifyBehavior
    {
		[NonSerialized] protected List<BehaviorModifier> modifiers;

		public BehaviorModifier[] Modifiers
		{ get { return modifiers.ToArray(); } }

        protected override void Awake()
		{
			modifiers = new List<BehaviorModifier>();

			base.Awake();
		}

        public void AddModifier(BehaviorModifier modifier)
		{
			// A modifier whose exact type is already present deactivates and replaces the old one
			// in the same slot; otherwise it is appended. Either way the new modifier is activated
			// with this module.
			Type modifierType = modifier.GetType();

			for (int i = 0; i < modifiers.Count; i++) 
			{
				if(modifiers[i].GetType().Equals(modifierType))
				{
					modifiers[i].Deactivate();
					modifiers[i] = modifier;
					modifier.Activate(this);

					return;
				}
			}

			modifiers.Add(modifier);
			modifier.Activate(this);
		}

        public void RemoveModifier(BehaviorModifier modifier)
        {
            // Removal only drops the list entry; it does not call Deactivate.
            modifiers.Remove(modifier);
        }

		protected virtual void Update()
		{
			for (int i = 0; i < modifiers.Count; i++) 
			{
				if(modifiers[i].Active)
				{ modifiers[i].Update(); }
			}
		}
	}
}
