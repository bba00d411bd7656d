/*
 * Multi-agent interactable whose Interact only logs the entity and always accepts it, without
 * adding it to users.
 */
using System;
using RENNOTIA.Nullpoint.Actions;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public class SwitchIEO : MultiAgentIEO
    {
        public override bool Interact(CompoundEntity entity)
        {
            Debug.Log(name + " received interaction from " + entity.name);
            return true; 
        }

    }
}
