/*
 * Base for interactables that one entity claims at a time, handling the interaction audio.
 * Interact refuses when a user is already set or the object is not interactive. Otherwise it plays
 * the start clip, and if a loop clip exists a coroutine waits for the start clip to end before
 * looping; with no start clip it loops straight away. Interact never sets user itself, so
 * subclasses assign it after calling the base. BreakInteraction and Cancel stop the audio and the
 * waiting coroutine. Complete also plays the completion clip, resets Progress and user, then
 * raises InteractionComplete.
 */
using System;
using System.Collections;
using RENNOTIA.Nullpoint.Actions;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public abstract class SingleAgentIEO : IEO
    {
        protected CompoundEntity user { get; set; }
        public AudioClip OnStartSFX;
        public AudioClip InteractLoopSFX;

        private Coroutine waitForStartCoroutine;
        public override Vector3 InteractPosition { get => transform.position; }
        public override IEOType ieoType => IEOType.Basic;

        public override bool IsInteracting(CompoundEntity entity)
        {
            return user == entity;
        }

        /// <summary>
        /// To interact with a single agent type IEO, either this Entity must previously have been interacting with it OR neither an Entity is currently interacting
        /// with this object AND they don't have it interduplicating in their queue.
        /// </summary>
        /// <param name="entity">Entity interacting with this IEO</param>
        /// <returns>True if the Entity may interact with this IEO.</returns>
        public override bool Interact(CompoundEntity entity)
        {
            if (user != null) return false;
            if(!interactive) return false;

            if (audioSource != null)
            {
                if (OnStartSFX != null)
                {
                    PlayInteractStart();
                    if (InteractLoopSFX != null)
                    {
                        waitForStartCoroutine = StartCoroutine(WaitForStartToComplete());
                    }
                }
                else if(InteractLoopSFX != null)
                {
                    PlayInteractLoop();
                }
            }

            return true;
        }

        private IEnumerator WaitForStartToComplete()
        {
            // Polls once per frame; isPlaying turns false once the non-looping start clip has
            // finished.
            while (audioSource.isPlaying)
            {
                yield return null;
            }
            PlayInteractLoop();
        }

        private void PlayInteractLoop()
        {
            audioSource.clip = InteractLoopSFX;
            audioSource.loop = true;
            audioSource.Play();
        }

        private void PlayInteractStart()
        {
            audioSource.clip = OnStartSFX;
            audioSource.loop = false;
            audioSource.Play();
        }

        private void ClearWaitCoroutine()
        {
            if (waitForStartCoroutine != null)
            {
                StopCoroutine(waitForStartCoroutine);
                // Nulled so that a later clear does not try to stop a finished handle.
                waitForStartCoroutine = null;
            }
        }

        public override void BreakInteraction(CompoundEntity entity)
        {
            if(audioSource != null) audioSource.Stop();
            ClearWaitCoroutine();
        }

        public override void Cancel(CompoundEntity entity)
        {
            if (audioSource != null) audioSource.Stop();
            ClearWaitCoroutine();
        }

        /// <summary>
        /// The IEO finished sucessfully.
        /// </summary>
        protected virtual void Complete()
        {
            // Stopped first so the wait coroutine cannot start the loop clip after completion.
            ClearWaitCoroutine();
            if (audioSource != null)
            {
                audioSource.Stop();
                // PlayOneShot plays independently of the clip and loop settings that were just
                // stopped.
                if (OnCompleteSFX != null) audioSource.PlayOneShot(OnCompleteSFX);
            }
            Progress = 0;
            // User is cleared before the event fires, so handlers already see this IEO as free.
            user = null;
            InteractionComplete?.Invoke();
        }
    }
}
