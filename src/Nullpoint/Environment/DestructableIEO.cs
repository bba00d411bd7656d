/*
 * A destructible environment object that serves as its own IDestructable. Die turns off the hitbox
 * collider and, when a Rigidbody exists, throws the object with a small explosion force. It then
 * marks health dead, removes the object from line-of-sight tracking, makes it invisible and moves
 * it to the dead-entity layer. Revive only turns the hitbox collider back on.
 */
using RENNOTIA.Nullpoint.Data;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {
    public class DestructableIEO : DestructableEntity, IDestructable {

        private Rigidbody _rigidBody;

        protected override void Awake() {
            base.Awake();
            _rigidBody = GetComponent<Rigidbody>();
            destructable = this;
        }

        public void Die(DamageData damageData) {
            hitbox.Collider.enabled = false;

            if (_rigidBody != null) {
                Vector3 explosionPos = transform.position;
                // Moving the explosion centre by up to 1 unit on x and z varies the throw
                // direction; the force is 200, the radius 5 and the upward modifier 3.
                explosionPos.x += Random.Range(-1.0f, 1.0f);
                explosionPos.z += Random.Range(-1.0f, 1.0f);
                _rigidBody.AddExplosionForce(200, explosionPos, 5, 3.0f);
            }

            healthMod.Die();
            RemoveFromAllLOS();
            ChangeVisibilityLayer(VisibleEntity.Invisible);
            gameObject.layer = Layer.DeadEntity;
        }

        public void Revive() {
            hitbox.Collider.enabled = true;
        }
    }
}
