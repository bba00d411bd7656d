/*
 * Keeps a poise pool between 0 and MaxPoise. RemovePoise and AddPoise change it, and Update
 * regenerates it each frame, or drains it when the rate is negative. Every change raises the
 * reduced or added event. Reaching zero raises PoiseEmptyEvent once until poise is added again,
 * and reaching MaxPoise raises PoiseFullEvent once until poise is removed. With RefillOnEmpty set,
 * an emptied pool refills at the end of that frame.
 */
using System;
using System.Collections;
using UnityEngine;
using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Modules
{
	[RequireComponent (typeof (DestructableEntity))]
	public class PoiseModule : BaseModule<DestructableEntity>
	{
		[Range(1.0f, 999.0f)]
		public float MaxPoise = 10.0f;
		public float PoiseRegenPerSecond = 0.0f;
		public bool RefillOnEmpty;

		public float LastPoiseDamage { get; private set; }
		public float LastPoiseHeal { get; private set; }
		

		private float _currentPoise;
		private BasicBehaviors _behaviors;

		private bool _poiseFull = true;
		private bool _poiseEmpty;

		public Action<float> PoiseReducedEvent;
		public Action<float> PoiseAddedEvent;
		public Action PoiseEmptyEvent;
		public Action PoiseFullEvent;

		protected override void Awake()
		{
			base.Awake();

			_behaviors = Entity.destructable as BasicBehaviors;
		}

		private void Start()
		{
			// The pool starts full, and _poiseFull is already true, so no full event fires here.
			_currentPoise = MaxPoise;
		}

		private void OnPoiseEmpty()
		{
			if (_poiseEmpty)
				return; // no events

			_poiseEmpty = true;
			if (PoiseEmptyEvent != null)
				PoiseEmptyEvent();

			if (RefillOnEmpty)
				StartCoroutine(DelayedPoiseReset());
		}

		private IEnumerator DelayedPoiseReset()
		{
			// Until this refill, IsPoiseEmpty stays true for the rest of the frame. ResetPoise
			// adds MaxPoise, and AddPoise clamps the result.
			yield return new WaitForEndOfFrame();
			ResetPoise();
		}


		private void OnPoiseFull()
		{
			if (_poiseFull)
				return;

			_poiseFull = true;
			if (PoiseFullEvent != null)
				PoiseFullEvent();
		}

		public void ResetPoise()
		{
			AddPoise(MaxPoise);
		}

		private void Update()
		{
			// Any non-zero rate calls AddPoise or RemovePoise every frame, so events fire each
			// frame even when the pool is already full or empty.
			if (PoiseRegenPerSecond > 0.0f)
				AddPoise(PoiseRegenPerSecond * Time.deltaTime);
			else if (PoiseRegenPerSecond < 0.0f)
				RemovePoise(-PoiseRegenPerSecond * Time.deltaTime);

		}

		public bool IsPoiseFull()
		{
			return _poiseFull;
		}


		public bool IsPoiseEmpty()
		{
			return _poiseEmpty;
		}

		public float CurrentPoisePercent()
		{
			return _currentPoise / MaxPoise;
		}

		public float CurrentPoise()
		{
			return _currentPoise;
		}

		public void AdjustMaxPoise(float modifier)
		{
			// Keeps the fill fraction, with MaxPoise floored at 1. For example, 5 of 10 with +10
			// becomes 10 of 20.
			float percentage = _currentPoise / MaxPoise;
			MaxPoise = Mathf.Max(1, MaxPoise + modifier);
			_currentPoise = percentage*MaxPoise;
		}

		public void RemovePoise(float poise)
		{
			_currentPoise = Mathf.Max(0, _currentPoise - poise);
			_poiseFull = false;
			// This records the requested amount, not the clamped one. Removing 5 with 3 left
			// leaves 0 but stores 5.
			LastPoiseDamage = poise;

			if (PoiseReducedEvent != null)
				PoiseReducedEvent(poise);

			if (_currentPoise < Mathf.Epsilon)
				OnPoiseEmpty();
		}


		public void AddPoise(float poise)
		{
			_currentPoise = Mathf.Min(_currentPoise + poise, MaxPoise);
			_poiseEmpty = false;
			LastPoiseHeal = poise;

			if (PoiseAddedEvent != null)
				PoiseAddedEvent(poise);

			if (_currentPoise > MaxPoise - Mathf.Epsilon)
				OnPoiseFull();
		}

	}
}
