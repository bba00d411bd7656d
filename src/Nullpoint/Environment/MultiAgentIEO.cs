using System;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Actions;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// Multiagent interactions is somewhat complex. We need to be able to know whether or not a zone is claimed by at least one Entity, which Entity called it, and when it can
    /// finish. For interactions which utilize SingleAgentIEO the CompoundEntity is the one using it, but for multi-agent interactions the Entity isn't being destroyed for the
    /// duration of the interaction. It's the Action or Agent which is being dismissed for subsequent actions. Therefore, we need to be able to pivot between entity interactions
    /// meaning that we need the Entity to call this IEO rather than the IEO calling it.
    /// </summary>
    public abstract class MultiAgentIEO : IEO
    {
        protected List<CompoundEntity> users; // A list of currently interacting entities.
        [Tooltip("The number of agents that can simultaneously interact with this IEO.")]
        [SerializeField] private int capacity = 1;         // The maximum number of agents allowed.

        /// <summary>
        /// Positions for multi-dude focus locks.
        /// </summary>
        public override Vector3 InteractPosition { get => transform.position; }

        public List<CompoundEntity> Users { get => new List<CompoundEntity>(users); }

        public override IEOType ieoType => IEOType.Multi;
        public override bool IsInteracting(CompoundEntity entity)
        {
            return users.Contains(entity);
        }

        public int Capacity { get => capacity; }

        protected override void Awake()
        {
            base.Awake();
            users = new List<CompoundEntity>(capacity);
        }

        public bool IsFull()
        {
            return users.Count == capacity;
        }

        public override void BreakInteraction(CompoundEntity entity)
        {
        }

        public virtual void Cancel()
        {
            users.Clear();
        }
        public override void Cancel(CompoundEntity entity)
        {
            users.Remove(entity);
        }
    }
}
