/*
 * A multi-agent interactable chest whose interaction only logs which entity used it and reports
 * success; both Cancel overloads just pass through to MultiAgentIEO.
 */
using System;
using RENNOTIA.Nullpoint.Environment;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RENNOTIA.Nullpoint.Environment {
    public class ChestIEO : MultiAgentIEO {

        public override bool Interact(CompoundEntity entity) {
            
            Debug.Log(name + " received interaction from " + entity.name);

            return true;
        }

        public override void Cancel() {
            base.Cancel();
        }
        public override void Cancel(CompoundEntity entity) {
            base.Cancel(entity);
        }
    }
}
