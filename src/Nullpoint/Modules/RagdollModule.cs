/*
 * Switches a character between animated and ragdoll physics. Start collects the child rigidbodies,
 * makes them kinematic and enables the Animator. ConvertToRagdoll makes the parts dynamic, pushes
 * the root joint with DefaultDeathForce and disables the Animator. ResetToAnimated reverses this.
 * When AllowDebugKillButton is set, Space toggles between the two states.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Actions;


namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(CompoundEntity))]
    public class RagdollModule : BaseModule
    {
        public Rigidbody RootJoint;
        public Vector3 DefaultDeathForce;
        public bool AllowDebugKillButton;

        private bool _ragdollInitiated;
        private Rigidbody[] _ragdollparts;
        private AnimationModule _animMod;
        private CharacterController _controller;

        private static Vector3 TheatricalKnockbackLift = new Vector3(0, 0.5f, 0);


        void Start()
        {
            // This list also includes a rigidbody on this object itself. It is collected once, so
            // rigidbodies added later are never switched.
            _ragdollparts = GetComponentsInChildren<Rigidbody>();
            _animMod = Entity.animationMod;
            if (_animMod.AgentAnimator == null)
                Debug.LogError("Ragdoll Module requipres a valid Animator on the AnimationModule component to use.");

            ResetToAnimated();

            _controller = GetComponent<CharacterController>();
        }


        void Update()
        {
            if (AllowDebugKillButton)
            {
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    if (!_ragdollInitiated)
                        ConvertToRagdoll();
                    else
                        ResetToAnimated();
                }
            }
        }


        public void ConvertToRagdoll()
        {
            if (_ragdollInitiated)
            {
                Debug.LogError("Double ragdoll conversion!", this);
                return;
            }

            ActionDebugger.Log(Entity.behavior, this, "'{0}' is converting to ragdoll!", name);
            // The flag must be set before ApplyForceToRagdoll, because that method does nothing
            // while it is false.
            _ragdollInitiated = true;

            ApplyForceToRagdoll(DefaultDeathForce);

            _animMod.AgentAnimator.enabled = false;
        }

        public void ApplyForceToRagdoll(Vector3 Force)
        {
            if (_ragdollInitiated)
            {
                foreach (Rigidbody rb in _ragdollparts)
                {
                    rb.isKinematic = false;

                    // Only the root joint receives force. The other parts are just made
                    // non-kinematic.
                    if (RootJoint != null && RootJoint == rb)
                    {
                        if (_controller != null)
                        {
                            // The character controller's current velocity is added so the body
                            // carries its motion. The sum plus the lift is scaled by 5 as a
                            // mass-independent velocity change. For example, force (2,0,0) at rest
                            // gives (10, 2.5, 0).
                            rb.AddForce((Force + _controller.velocity + TheatricalKnockbackLift) * 5, ForceMode.VelocityChange);
                        }
                            
                        else
                            rb.AddForce((Force + TheatricalKnockbackLift) * 5, ForceMode.VelocityChange);
                    }
                }
            }
        }


        public void ResetToAnimated()
        {
            _ragdollInitiated = false;
            _animMod.AgentAnimator.enabled = true;

            foreach (Rigidbody rb in _ragdollparts)
                rb.isKinematic = true;
        }
    }
}
