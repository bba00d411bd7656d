/*
 * Decides whether this entity hears sounds broadcast by the HearingManager, and forwards heard
 * ones to its own subscribers. A sound must share a layer with HearingMask and lie closer than
 * HearingAbility plus its intensity. With DoPathCheck, the A* path length to the sound must also
 * be under that sum.
 */
using System;
using System.Collections;
using RENNOTIA.Nullpoint.Hearing;
using Pathfinding;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
	public class HearingModule : BaseModule
	{
		public float HearingAbility;
		
		[EnumFlags]
		public Hearable HearingMask;
		
		public bool DoPathCheck = true;

		private System.Action<HearableEvent> onHearSound;

		private Path path;

		protected override void Awake()
		{
			base.Awake();
		}

		void Start()
		{
			// Registration in Start is paired with unregistration in OnDestroy.
			HearingManager.instance.RegisterForHearableEvents(OnHearableEvent);
		}

		private void OnDestroy()
		{
			HearingManager.instance.UnregisterForHearableEvents(OnHearableEvent);
		}

		public void RegisterForHearableEvents(System.Action<HearableEvent> callback)
		{
			onHearSound += callback;
		}

		public void UnregisterForHearableEvents(System.Action<HearableEvent> callback)
		{
			onHearSound -= callback;
		}

		private void OnHearableEvent(HearableEvent hEvent)
		{
			CanHearSound(hEvent, OnCalculationComplete);
		}

		private void OnCalculationComplete(HearableEvent hEvent, bool canHear)
		{
			
			if (canHear && onHearSound != null)
			{
				onHearSound(hEvent);
			}
		}

		private void CanHearSound(HearableEvent hEvent, Action<HearableEvent, bool> callback)
		{
			var distToEvent = Vector3.Distance(hEvent.origin, transform.position); 
			// Example: ability 10 and intensity 5 give a limit of 15. A sound 12 units away passes
			// here, but fails the path check if the walkable route is 18.
			var canHear = hEvent.EvaluateMask(HearingMask) && distToEvent < (HearingAbility + hEvent.intensity);
			
			if (canHear)
			{
				if (DoPathCheck)
				{
					StartCoroutine(CheckPath(hEvent, callback));
				}
				else
				{
					OnCalculationComplete(hEvent, true);
				}
			}
			else
			{
				OnCalculationComplete(hEvent, false);
			}
		}

		public IEnumerator CheckPath(HearableEvent hEvent, Action<HearableEvent, bool> callback)
		{
			var p = ABPath.Construct(transform.position, hEvent.origin);

			AstarPath.StartPath(p);
			// Yields one frame at a time until the path request has returned.
			while (p.GetState() != PathState.Returned)
			{
				yield return null;
			}

			path = p;
			
			// A path that did not complete counts as not heard.
			if (p.CompleteState != PathCompleteState.Complete)
			{
				callback(hEvent, false);
			}
			else
			{
				callback(hEvent, p.GetTotalLength() < (HearingAbility + hEvent.intensity));
			}
		}
	}
}
