/*
 * Base for modifiers attached to an IModifyBehavior owner: Activate stores the owner and sets
 * Active, Deactivate only clears the flag, and Complete asks the owner to remove the modifier, so
 * Activate must come first.
 */
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior
{
    public abstract class BehaviorModifier
    {
        protected IModifyBehavior owner;
        protected bool active;

        public bool Active { get { return active; } }

        public abstract void Update();

		public virtual void Activate(IModifyBehavior owner)
        {
            this.owner = owner;
            this.active = true;
        }

		public virtual void Deactivate () { active = false; }

        protected virtual void Complete()
        {
            owner.RemoveModifier(this);
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
