using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.Nullpoint.Modules
{
	/*
	 * Offers the definitions for a LOS Manager which scales to accomodate the Entity's Sanity & Equipment mods.
	 */
	[RequireComponent(typeof(SphereCollider))]
	public class CrewLoSManager : LoSManager
	{
		public FlashLightModule flashlight;

        protected override void Awake()
        {
            base.Awake();
            if(flashlight == null)
            {
                flashlight = Entity.flashLight;
            }
		}

		public void WitnessComradeDeath(CompoundEntity entity)
		{
			Entity.sanity.RemoveSanity(Entity.sanity.comradeDeathPenalty);
		}

        protected override void Update() {
            base.Update();
            flashlight.SetRange(_forwardLoS_Current / LoS_Forward_Deployed);
		}
	}
}
