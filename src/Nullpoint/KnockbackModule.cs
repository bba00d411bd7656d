/*
 * Applies a knockback to the owning entity, either as an impulse on a non-kinematic Rigidbody or
 * as an impact vector that LateUpdate feeds into the CharacterController and decays each frame.
 * The animator's "Knockback" bool gates new knockbacks: Knockback ignores calls while it is true
 * and sets it after applying force, and this class never resets it.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint
{

    [RequireComponent(typeof(CompoundEntity))]
    public class KnockbackModule : Modules.BaseModule
    {
        [Tooltip("Mass of the object is a character controller instead of a rigidbody is being used.")]
        public float ControllerMass = 3.0f;
        private static float ControllerForceMultiplier = 100.0f;
        private Vector3 impact = Vector3.zero;

        public void Knockback(Vector3 direction, float force)
        {
            Actions.ActionDebugger.Log(Entity.behavior, this, "Attempting knockback");

            if (!Entity.animationMod.AgentAnimator.GetBool("Knockback"))
            {
                // A kinematic Rigidbody falls through to the controller branch.
                if (Entity.Rigidbody != null && !Entity.Rigidbody.isKinematic)
                {
                    Actions.ActionDebugger.Log(Entity.behavior, this, "Rigidbody detected");

                    Entity.Rigidbody.AddForce(force * direction, ForceMode.Impulse);
                    Entity.animationMod.AgentAnimator.SetBool("Knockback", true);
                    Entity.animationMod.AgentAnimator.SetFloat("KnockbackForce", force);
                }
                else if (Entity.controller != null)
                {
                    Actions.ActionDebugger.Log(Entity.behavior, this, "CharactedController knockback");

                    AddImpact(direction, force);
                    Entity.animationMod.AgentAnimator.SetBool("Knockback", true);
                    Entity.animationMod.AgentAnimator.SetFloat("KnockbackForce", force);
                }
            }
        }

        void LateUpdate()
        {
            // Once the magnitude drops to 0.2 or less, the controller is neither moved nor
            // decayed, so the small remainder persists and is summed with the next AddImpact.
            if (Entity.controller != null && impact.magnitude > 0.2f)
            {
                if (impact.magnitude > 0.2f)
                {
                    // impact is tuned at 60 frames a second: a sixtieth of it is the speed in metres a second.
                    Entity.controller.Move(impact * Time.deltaTime / 60.0f);
                }
                // Exponential decay: at 60 fps t is about 0.083, so impact loses roughly 8% of its
                // length per frame.
                impact = Vector3.Lerp(impact, Vector3.zero, 5 * Time.deltaTime);
            }
        }

        private void AddImpact(Vector3 dir, float force)
        {
            float adjustedForce = force * ControllerForceMultiplier;

            // Only a downward component is flipped, so a push aimed into the ground lifts instead.
            if (dir.y < 0) dir.y = -dir.y;
            // Example: force 2 with mass 3 gives 2 × 100 / 3 ≈ 66.7 along the normalized
            // direction; a zero direction adds nothing.
            impact += dir.normalized * adjustedForce / ControllerMass;
        }
    }
}
