/*
 * Carries positional context about a target between behavior nodes.
 */
using UnityEngine;
using RENNOTIA.Behavior;

namespace RENNOTIA.Nullpoint.Behavior.ContextData
{
    public class MovementContextData : IPositionalContextData
    {
        public Vector3 lastKnownPosition;
        public Vector3 velocity;
        public Transform targetTransform;

        public VisibleEntity targetEntity;

        /// <summary>
        /// Builds context from a bare position and velocity. targetEntity and targetTransform stay
        /// null.
        /// </summary>
        public MovementContextData(Vector3 lastKnownPosition, Vector3 velocity)
        {
            this.lastKnownPosition = lastKnownPosition;
            this.velocity = velocity;
        }

        /// <summary>
        /// Takes a snapshot of the entity's position and controller velocity at construction, and
        /// also keeps its live transform. The entity's controller must not be null here.
        /// </summary>
        public MovementContextData(CompoundEntity entity)
        {
            targetEntity = entity;
            targetTransform = entity.Position;
            lastKnownPosition = entity.Position.position;
            velocity = entity.controller.velocity;
        }

        /// <summary>
        /// Returns the snapshot taken at construction, not the transform's current position.
        /// </summary>
        public Vector3 GetPosition()
        {
            return lastKnownPosition;
        }
    }
}
