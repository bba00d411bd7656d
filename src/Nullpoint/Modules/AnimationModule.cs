/*
 * Bridges an entity's state to its Animator. Each LateUpdate it eases the "Velocity" parameter
 * toward the value set by SetTargetVelocity, and it can switch root motion off while the agent is
 * not moving. On Start, and whenever the weapon module reports an equipment change, it gives
 * weight only to the fire and pose layers named after the weapon's animation type. Other helpers
 * test whether an animation event or a named layer belongs to a layer with non-zero weight, and
 * which clip dominates the base layer's current state.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Combat;
using System;
using RENNOTIA.Nullpoint.Items;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(CompoundEntity))]
    public class AnimationModule : BaseModule 
	{
		public const string HUDDLED_TO_STANDING_STATE = "Huddled to Standing Idle Relaxed";

		public Animator AgentAnimator;
		[Tooltip("Disable root motion when the agent isn't moving. (State is not equal to one.)")]
		public bool DisableRootMotionStationary;

		private float targetVelocity;

		private AnimatorClipInfo[] currentClipInfo;
		private AnimationClip primaryMovementClip;
		private float fireLayerWeight = 1f;
		private float poseLayerWeight = 1f;

		[Tooltip("Enforces a maximum acceleration on Velocity. Used to smooth changes in the Velocity blend pose.")]
		public float MaxAccelPerSecond = 5f;
		public float MaxDecelPerSecond = 10f;

		public void SetTargetVelocity(float newVel)
		{ targetVelocity = newVel; }


		private void LateUpdate()
		{
			// Root motion stays on while the agent moves or while the base layer plays the
			// huddled-to-standing state.
			if(DisableRootMotionStationary)
			{ AgentAnimator.applyRootMotion = (Entity.agent.MoveState == MovableAgent.MoveStateType.Moving || AgentAnimator.GetCurrentAnimatorStateInfo(0).IsName(AnimationModule.HUDDLED_TO_STANDING_STATE))? true : false; }

			float velocity = AgentAnimator.GetFloat("Velocity");

			// Velocity moves toward the target by at most MaxAccelPerSecond or MaxDecelPerSecond
			// per second and is clamped so it never overshoots. For example, at 5 per second with
			// 0.02 s frames, going from 0 to 1 takes 10 frames of 0.1 each.
			if(targetVelocity > velocity)
			{
				velocity += MaxAccelPerSecond * Time.deltaTime;
				
				if(velocity > targetVelocity)
				{ velocity = targetVelocity; }

				AgentAnimator.SetFloat("Velocity", velocity);
			}
			else if(targetVelocity < velocity)
			{
				velocity -= MaxDecelPerSecond * Time.deltaTime;
				
				if(velocity < targetVelocity)
				{ velocity = targetVelocity; }
				
				AgentAnimator.SetFloat("Velocity", velocity);
			}
		}

		private void Start()
		{
			if(AgentAnimator == null)
			{
				Debug.LogWarning("Animation Module is present, but no Animator has been hooked up on " + gameObject.name);
			}

			if(Entity.weaponMod != null)
			{ SetWeaponAnimationLayers(Entity.weaponMod.Weapon); }
			else
			{ SetWeaponAnimationLayers(null); }

			// Subscription happens after the initial layer setup and is removed in OnDisable.
			RegisterEvents();
		}

		private void RegisterEvents()
		{
			if(Entity.weaponMod != null)
			{ Entity.weaponMod.EquipmentChanged += WeaponChangedEvent; }
		}

		private void OnDisable()
		{
			if(Entity.weaponMod != null)
			{ Entity.weaponMod.EquipmentChanged -= WeaponChangedEvent; }
		}

		private void WeaponChangedEvent(WeaponController newWeapon)
		{ SetWeaponAnimationLayers(newWeapon); }

		public bool IsEventFromActiveFireLayer(AnimationEvent eventInfo)
		{ return IsHashFromActiveLayer(eventInfo, "Standing Fire", "Crouched Fire"); }

		public bool IsHashFromActiveLayer(AnimationEvent eventInfo, params string[] list)
		{
			// Builds "LayerName.StateName" for each layer and name pair and compares its hash with
			// the event's full path hash. The first match returns whether that layer's weight is
			// above epsilon; no match returns false.
			int eventHash = eventInfo.animatorStateInfo.fullPathHash;

			for (int i = 0; i < AgentAnimator.layerCount; i++) 
			{
				for (int j = 0; j < list.Length; j++) 
				{
					string layerHashPath = AgentAnimator.GetLayerName(i) + "." + list[j];
					int hash = Animator.StringToHash(layerHashPath);

					if(hash == eventHash)
					{
						float weight = AgentAnimator.GetLayerWeight(i);

						return weight > Mathf.Epsilon;
					}
				}
			}

			return false;
		}

		public bool IsLayerActive(string layerName)
		{
			int index = AgentAnimator.GetLayerIndex(layerName);

			if(index >= 0)
			{
				float weight = AgentAnimator.GetLayerWeight(index);
				return weight > Mathf.Epsilon;
			}
			else
			{ return false; }
		}


		public bool HasWeaponLayer(WeaponItem newWeapon, LayerType layerType)
		{
			// Having no weapon counts as supported.
			if(newWeapon == null)
			{ return true; }

			return (GetLayerIndex(newWeapon.AnimationType, layerType) != -1);
		}

		private void SetWeaponAnimationLayers(WeaponController newWeapon)
		{
			if(newWeapon != null)
			{
				int fireIndex = GetLayerIndex(newWeapon.Item.AnimationType, LayerType.Fire);
				int poseIndex = GetLayerIndex(newWeapon.Item.AnimationType, LayerType.Pose);

				// Layer 0 is never touched, and neither is any layer whose name contains "ignore"
				// in any letter case. Every other layer is zeroed unless it is the weapon's fire
				// or pose layer. If both indices are the same layer, the pose weight wins because
				// it is assigned last.
				for (int i = 1; i < AgentAnimator.layerCount; i++) 
				{
					if(!AgentAnimator.GetLayerName(i).ToLower().Contains("ignore"))
					{
						float weight = 0f;

						if(i == fireIndex)
						{ weight = fireLayerWeight; }
						
						if(i == poseIndex)
						{ weight = poseLayerWeight; }

						AgentAnimator.SetLayerWeight(i, weight);
					}
				}
			}
			else
			{
				for (int i = 1; i < AgentAnimator.layerCount; i++) 
				{
					if(!AgentAnimator.GetLayerName(i).ToLower().Contains("ignore"))
					{
						AgentAnimator.SetLayerWeight(i, 0f);
					}
				}
			}

		}


		private int GetLayerIndex(WeaponItem.WeaponAnimationType animType, LayerType layerType)
		{ return AgentAnimator.GetLayerIndex(animType.ToString() + " " + layerType.ToString()); }

		private bool DoesCurrentStateUseClip(AnimationClip clip, AnimatorClipInfo[] clipInfo)
		{
			for (int i = 0; i < clipInfo.Length; i++) 
			{
				if(clipInfo[i].clip == clip)
				{ return true; }
			}
			
			return false;
		}

		public void UpdatePrimaryMovementClip(AnimationClip clip)
		{
			// The primary clip is reset first, so it stays null when the given clip is not in the
			// base layer's current state.
			primaryMovementClip = null;
			currentClipInfo = AgentAnimator.GetCurrentAnimatorClipInfo(0);
			bool hasClip = false;
			
			if(DoesCurrentStateUseClip(clip, currentClipInfo))
			{ hasClip = true; }
			
			if(!hasClip)
			{ return; }
			
			float maxWeight = -1f;
			
			// Otherwise the highest-weighted clip wins. On a tie the earlier clip is kept, because
			// the comparison is strict.
			for (int i = 0; i < currentClipInfo.Length; i++) 
			{
				if(currentClipInfo[i].weight > maxWeight)
				{ 
					maxWeight = currentClipInfo[i].weight;
					
					if(primaryMovementClip != currentClipInfo[i].clip)
					{ primaryMovementClip = currentClipInfo[i].clip; }
				}
			}
		}
		
		public bool IsPrimaryMovementClip(AnimationClip clip)
		{
			if(clip == null)
			{ return false; }

			// The result is recomputed from the current Animator state on every call.
			UpdatePrimaryMovementClip(clip);

			return(primaryMovementClip == clip);
		}
    }
}
