/*
 * Makes the actor stand still and shoot at its current target. The constructor caches the entity's
 * weapon module and movement agent. Start cancels any path so the attack happens in place. Each
 * update turns the agent to face the target entity and fires only while the target lies inside the
 * weapon's attack angle.
 */
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class AttackTargetAction : NpAction
    {
        protected WeaponModule _weaponModule;
        protected MovableAgent _agentMotor;
        AIBehaviors ai;

        public AttackTargetAction(AIBehaviors actor, RENNOTIA.Behavior.BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            ai = actor;
            _weaponModule = ai.Entity.weaponMod;
            _agentMotor = ai.Entity.agent;
        }

        public override void Start()
        {
            base.Start();
            _agentMotor.CancelAStarMove();
        }


        protected override void OnUpdate()
        {
            _agentMotor.OrientMode = MovableAgent.OrientModeType.Focus;
            _agentMotor.Focus(ai.TargetEntity);

            // The attack is gated on facing: the agent keeps turning every frame, and SimpleAttack
            // is called on the first frames where the angle check passes.
            if (_agentMotor.WithinAngle(ai.Target, _weaponModule.Weapon.Item.AttackAngle))
            {
                _weaponModule.SimpleAttack(ai.Target);
            }
        }
    }
}
