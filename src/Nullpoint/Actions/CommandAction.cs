/*
 * The base of the command pattern. Each action belongs to a behavior and runs through Update while
 * it is that behavior's CurrentCommandAction. An action can link to an ExitAction, forming a chain
 * with back links in ParentAction. Start marks it active. Complete hands control to the exit
 * action, or to the owner's default action if there is none. Cancel skips the rest of the chain,
 * and Override and Insert replace the current action directly. The generic subclass keeps a typed
 * owner in step with the base field.
 */
using RENNOTIA.Nullpoint.Behavior;
using System.Collections;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions
{
	/// <summary>
	/// Please note the use of the Command Pattern in the implementation of this object and these classes.
	/// </summary>
	public abstract class CommandAction : IEnumerable
	{
		/// <summary>
		/// The owning behavior as the base type. The Owner setter in the generic subclass keeps it
		/// equal to the typed owner field.
		/// </summary>
		protected BasicBehaviors ownerBehavior;
		/// <summary>
		/// Set by SetExitAction on the following action and cleared when the chain advances in
		/// Complete, so the running action is always the root.
		/// </summary>
		public CommandAction ParentAction;

		protected CommandAction ExitAction;
		protected bool active;

		public abstract bool IsChainable { get; }
		public abstract void Update();

		public CommandAction(BasicBehaviors owner)
		{
			ownerBehavior = owner;
		}

		//////////////////////////////////////////////////////////////////////////////

		public bool IsActive
		{
			get 
			{
				return active;
			}
		}

		public string RichTextName
		{
			get { return ActionDebugger.GetCommandActionRichTextName(this); }
		}

		public override string ToString()
		{
			return GetType().Name;
		}

		//////////////////////////////////////////////////////////////////////////////
		
		/// <summary>
		/// Aggregate a series of CommandActions into a chained reference.
		/// </summary>
		/// <returns>
		/// The start of the chain (on the first index).  For example, CreateChain(b, a); will 
		/// chain a to b and return b as the start of the chain.
		/// </returns>
		public static CommandAction CreateChain(params CommandAction[] actions)
		{
			// An empty argument list returns null, not an action.
			if (actions.Length == 0)
			{
				return null;
			}

			// CreateChain(a, b, c) links a to b and b to c, then returns a. If a link is refused
			// because an action is not chainable, the chain is broken there, but the loop still
			// links the rest.
			for (int i = 1; i < actions.Length; ++i)
			{
				actions[i-1].SetExitAction(actions[i]);
			}

			return actions[0];
		}

		public bool SetExitAction(CommandAction action)
		{
			// A refused link leaves any existing exit action in place.
			if (!IsChainable)
			{
				Debug.LogWarning(string.Format("Attempting to set '{0}' as the exit action of '{1}' but '{1}' is not chainable. This will cause unexpected results.", action.GetType().ToString(), GetType().ToString()), ownerBehavior);
				return false;
			}

			ExitAction = action;
			// The back link is what lets FindRoot walk from any action to the start of its chain.
			ExitAction.ParentAction = this;

			return true;
		}

		public CommandAction GetLastActionInChain()
		{
			CommandAction action = this;
			CommandAction next = action.ExitAction;

			while (next != null)
			{
				action = next;
				next = action.ExitAction;
			}

			return action;
		}

		public CommandAction FindRoot()
		{
			CommandAction action = this;
			CommandAction parent = action.ParentAction;

			while (parent != null)
			{
				action = parent;
				parent = action.ParentAction;
			}

			return action;
		}

		/// <summary>
		/// Only the actions after this one are yielded. For a chain a→b→c, enumerating a gives b
		/// then c, and enumerating c gives nothing.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			CommandAction action = this;
			while (action.ExitAction != null)
			{
				action = action.ExitAction;

				yield return action;
			}
		}

		//////////////////////////////////////////////////////////////////////////////

		public virtual void Start()
		{
			active = true;
			ActionDebugger.Log(ownerBehavior, ownerBehavior, "'{0}' starting new {1}", ownerBehavior.RichTextName, RichTextName);
		}

		/// <summary>
		/// Cancel the current Action and start the desired one.
		/// </summary>
		public virtual void Override(CommandAction action)
		{
			if (action == null)
			{
				throw new System.InvalidOperationException("A replacement CommandAction is required.");
			}

			// The replacement becomes the owner's current action at once. This action's remaining
			// chain is no longer reached unless the replacement links to it.
			active = false;
			ownerBehavior.CurrentCommandAction = action;
			action.Start();
		}

		/// <summary>
		/// Forces an Action to be exited so that the one provided is performed first.  This Action
		/// is set as the exit action of the one provided.
		/// </summary>
		public virtual void Insert(CommandAction action)
		{
			if (action == null)
			{
				throw new System.InvalidOperationException("A replacement CommandAction is required.");
			}

			// CreateChain makes this action the exit of the inserted one, so this action starts
			// again once the inserted one completes. This only works if the inserted action is
			// chainable, and it replaces any exit action the inserted one already had.
			Override(CommandAction.CreateChain(action, this));
		}

		//////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Placeholder; should be used for Actions available via Insert to clear all member variables.
		/// </summary>
		protected virtual void Reset()
		{
			Debug.LogWarning(string.Format("CommandAction '{0}' was called to Reset via Insert, but Reset is not implemented. This may result in unexpected behavior.", GetType().ToString()));
		}

		/// <summary>
		/// Cancels this Action and starts the owner's default CommandAction.
		/// </summary>
		public virtual void Cancel()
		{
			ActionDebugger.Log(ownerBehavior, ownerBehavior, "'{0}' {1} was Canceled!", ownerBehavior.RichTextName, RichTextName);
			active = false;
			// Going straight to the default action abandons any ExitAction chain.
			ownerBehavior.CurrentCommandAction = ownerBehavior.GetDefaultCommandAction();
			ownerBehavior.CurrentCommandAction.Start();
		}

		protected virtual void Complete()
		{
			active = false;

			if (ExitAction != null)
			{
				ownerBehavior.CurrentCommandAction = ExitAction;
				// Clearing the parent link makes the next action the new root for FindRoot.
				ExitAction.ParentAction = null;
				ExitAction.Start();
			}
			else
			{
				// With no next link, the owner's default action takes over.
				ownerBehavior.CurrentCommandAction = ownerBehavior.GetDefaultCommandAction();
				ownerBehavior.CurrentCommandAction.Start();
			}
		}

		public virtual void DrawGizmos()
		{
		}

		//////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// See ActionDebugger.  This was an experiment in having compiler controlled static
		/// legality in action chaining.  Ultimately, this decision was made at runtime but
		/// the architecture of generated exceptions still exists here.
		/// </summary>
		protected virtual void VerifyLegalTransition(CommandAction action)
		{
		}

		/// <summary>
		/// Checks whether the passed object can be legally transformed into type T.
		/// </summary>
		/// <remarks>
		/// See ActionDebugger.  This was an experiment in having compiler controlled static
		/// legality in action chaining.  Ultimately, this decision was made at runtime but
		/// the architecture of generated exceptions still exists here.
		/// </remarks>
		public static void ValidateTransition<T>(CommandAction action) where T : CommandAction
		{
		}
	}

	/// <summary>
	/// Adds a typed owner so subclasses can reach members of their specific behavior type without
	/// casting.
	/// </summary>
	public abstract class CommandAction<B> : CommandAction where B : BasicBehaviors
	{
		protected B owner;

		public CommandAction(B owner) : base(owner)
		{
			Owner = owner;
			// A new action starts inactive; Start is what marks it active.
			active = false;
		}

		//////////////////////////////////////////////////////////////////////////////

		public B Owner
		{
			get { return owner; }
			// Both fields are written together so base-class code using ownerBehavior and subclass code using
			// owner always see the same behavior.
			set { ownerBehavior = owner = value; }
		}
    }
}
