using System;
using System.Collections;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public abstract class PickupIEO : IEO
    {
        public PickupGUIModule guiModule; // The module which is used to draw the information regarding this pickup.
        public GameObject root;           // The root gameobject spoken of
        public CompoundEntity User { get; protected set; }
        public abstract Item Item { get; }

        public abstract void Drop();
        public abstract void Equip();

        public override Vector3 InteractPosition { get => transform.position; }
        public override IEOType ieoType => IEOType.Pickup;
        public override bool IsInteracting(CompoundEntity entity)
        {
            return User == entity;
        }

        protected override void Awake()
        {
            base.Awake();
            guiModule = GetComponent<PickupGUIModule>();
        }

        /// <summary>
        /// Wait for a designated amount of time before finishing a routine and doing an event.
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitForInteractionRoutine()
        {
            float t = 0;
            while (t < interactionTime)
            {
                if (User == null) yield break;
                t += Time.deltaTime;
                yield return null;
            }

            // Item pickups are added to an inventory via TimeManager scheduling and so this has to fall to
            // the specific subclass implementation.
        }
    }

    public abstract class PickupIEO<T> : PickupIEO where T : Item
    {
        public T item; // The item this pickup uses.
        public override Item Item => item;

        public override bool Interact(CompoundEntity entity)
        {
            if (!interactive) return false;
            if (User != null) return false;

            User = entity;
            Claimed?.Invoke(entity);

            return true;
        }

        public override void BreakInteraction(CompoundEntity entity)
        {
            if (User == entity) User = null;
            else Debug.LogError($"Attempting to break interaction between the IEO '{name}' and the Entity '{entity.name}', but it is not the current user!", this);
        }

        public override void Cancel(CompoundEntity entity)
        {
            if (User == entity) User = null;
        }
    }
}
