using System;
using UnityEngine;
using RENNOTIA.Nullpoint.Hearing;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint
{
	[Serializable]
	public class HearableMovementData
	{
		public AnimationClip clip;
		public float intensity;
	}
	
	public class HearableModule : MonoBehaviour
	{
		#region Static

		public static Hearable Silent
		{
			get { return default(Hearable); }
		}
		#endregion


		#region Public Interface

		public Hearable HearableLayer
		{
			get { return hearableLayer; }
		}

		#endregion


		#region Private Members

		[SerializeField]
		private Hearable hearableLayer = Silent;
		private AnimationModule _animMod;
		private CompoundEntity _compoundEntity;

		#endregion



		#region Implementation

		public void Awake()
		{
			_compoundEntity = gameObject.GetComponent<CompoundEntity>();

			if (_compoundEntity != null)
			{
				_animMod = _compoundEntity.animationMod;
			}
		}

		public virtual void ChangeLayer(Hearable layer)
		{
			hearableLayer = layer;
		}

		public bool EvaluateMask(Hearable mask)
		{
			return (mask & hearableLayer) != 0;
		}
		
		/// <summary>
		/// Should only be called by an animation event.
		/// </summary>
		/// <param name="aEvent"></param>
		public void AnimEvent_MakeMovementNoise(AnimationEvent aEvent)
		{
			/**
				 * Only primary animations are able to make a movement noise, these are:
				 *  idle, crouch, run and sprint & maybe jump, whereas
				 *  fire, aim, reload, use are not.
				 * 
				 * Ensure that the clip playing is a primary clip (i.e. a core movement clip) 
				 **/
			var primaryClip = true;
			var clip = aEvent.animatorClipInfo.clip;

			if (_animMod != null)
			{
				primaryClip = _animMod.IsPrimaryMovementClip(clip);
			}

			if (primaryClip)
			{
				AnimEvent_MakeNoise(aEvent);
			}
		}

		/// <summary>
		/// Should only be called by an animation event.
		/// </summary>
		/// <param name="aEvent"></param>
		public void AnimEvent_MakeNoise(AnimationEvent aEvent)
		{			
			var layer = hearableLayer;
			MakeNoise(_compoundEntity != null ? _compoundEntity.Position : transform, layer, aEvent.floatParameter);
		}

		public void MakeNoise(Transform trans, Hearable layer, float intensity)
		{
			var hEvent = new HearableEvent
			{
				trans = trans,
				layer = layer,
				intensity = intensity,
				origin = trans.position
			};
			
			MakeNoise(hEvent);
		}

		public void MakeNoise(Vector3 pos, Hearable layer, float intensity)
		{
			var hEvent = new HearableEvent
			{
				trans = null,
				layer = layer,
				intensity = intensity,
				origin = pos
			};
			
			MakeNoise(hEvent);
		}

		public void MakeNoise(HearableEvent hEvent)
		{			
			HearingManager.instance.OnHearableEvent(hEvent);
		}
		#endregion
	}
}
