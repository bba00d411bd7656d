/*
 * Plays the attached AudioSource when a CompoundEntity on the Crew visibility layer enters; with
 * PlayOnlyOnce set, only the first such entry plays.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {
	public class SoundProximityTrigger : ProximityTrigger {
		public bool PlayOnlyOnce = true;
		private AudioSource source;
		private bool Triggered;
		
		protected override void Awake () {
			base.Awake();
			source = GetComponent<AudioSource>();
		}
		
		protected override void OnTriggerEnter (Collider col) {
			if (!Triggered || !PlayOnlyOnce) {
				CompoundEntity ce = col.GetComponent<CompoundEntity>();
				if (ce != null && ce.VisibilityLayer == Visibility.Crew) {
					PlaySound();
				}
			}
		}

		private void PlaySound () {
			source.Play();
			// Only consulted while PlayOnlyOnce is true.
			Triggered = true;
		}
	}
}
