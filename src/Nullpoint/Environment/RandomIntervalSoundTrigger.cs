/*
 * Plays the attached AudioSource again and again, waiting a fresh random time between MinWaitTime
 * and MaxWaitTime before each play.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {
	public class RandomIntervalSoundTrigger : MonoBehaviour {
		public float MinWaitTime;
		public float MaxWaitTime;
		private float TimeElapsed;
		private float TimeUntilNext;
		private AudioSource source;
		
		private void Awake () {
			source = GetComponent<AudioSource>();
			TimeUntilNext = RandomWaitTime();
		}
		
		private void Update () {
			TimeElapsed += Time.deltaTime;
			if (TimeElapsed >= TimeUntilNext) {
				PlaySound();
				// Elapsed time resets to zero, not by subtraction, so any overshoot from a long
				// frame is dropped.
				TimeElapsed = 0f;
				TimeUntilNext = RandomWaitTime();
			}
		}

		private void PlaySound() {
			if (source != null) source.Play();
		}

		private float RandomWaitTime() {
			return Random.Range(MinWaitTime, MaxWaitTime);
		}
	}
}
