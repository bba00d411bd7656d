/*
 * Holds a sanity value that starts at initialSanity. RemoveSanity cancels the entity's current
 * command action once sanity reaches zero or below. ImpactfulDeath tells each crew line-of-sight
 * viewer that this entity died. The penalty fields are not read here.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules 
{
	public class SanityModule : BaseModule
	{
		private float currentSanity;
		[SerializeField] private float initialSanity = 1;
		
		public float comradeDeathPenalty;
		public float comradeDamagePenalty;
		
		public float selfDamagePenalty;

		public float proximityToMonsterPenalty;

		
		public float CurrentSanity {get {return currentSanity;} }
		
		

		protected override void Awake()
		{
			base.Awake();
			currentSanity = initialSanity;
		}
		
		public void RemoveSanity(float amount)
		{
			currentSanity -= amount;
			// Sanity has no floor and AddSanity has no cap, so every removal at or below zero
			// cancels again.
			if (currentSanity <= 0)
			{
                InsanityDeath();
			}
		}
		
		public void AddSanity(float amount)
		{
			currentSanity += amount;
		}


        private void InsanityDeath()
        {
            Entity.behavior.CurrentCommandAction.Cancel();
        }

        public void ImpactfulDeath(LoSManager[] viewers)
        {
            // OfType skips viewers that are not CrewLoSManager, including null entries.
            foreach (CrewLoSManager viewer in System.Linq.Enumerable.OfType<CrewLoSManager>(viewers))
            {
                viewer.WitnessComradeDeath(Entity);
            }
        }

	}
}
