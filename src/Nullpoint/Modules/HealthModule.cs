using System;
using System.Collections;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;
using UnityEngine.Assertions;

namespace RENNOTIA.Nullpoint.Modules
{
	[RequireComponent(typeof(DestructableEntity))]
	public class HealthModule : BaseModule<DestructableEntity>
	{
		private bool _invulnerable = false;	
		public bool Invulnerable
		{
			get { return _invulnerable; }
			set { _invulnerable = value; }
		}
		

		[HideInInspector]
		public float LastHitAmount
		{
			get;
			private set;
		}

		[Range(1, 999)]
		public float MaxHealth = 10;
		public float HealthRegenPerSecond;
		public GameObject BleedOutEffect;
		public GameObject DamagedEffect;
		public GameObject DeathEffect;

		[SerializeField] public List<AudioClip> DamagedSFX;
		[SerializeField] public List<AudioClip> DeathSFX;
		[SerializeField] public List<AudioClip> DamagedSFX_F;
		[SerializeField] public List<AudioClip> DeathSFX_F;

		public bool DespawnAfterDeath;
		public float DeathDespawnTime;

		private float _currentHealth;
		private float _deathTimer;

		public bool ApplyingMedKit { get; protected set; }
				
		[Tooltip("Amount of time that must elapse for a bleeding out penalty to be applied.")]
		public float bleedOutInterval;
		
		[NonSerialized]
		private float bleedOutTime;
		
		[Tooltip("Percent of maximum health lost per-tick (see: Bleed Out Interval) when bleeding out.")]
		public float bleedOutPercentage;
		
		[Tooltip("Does the agent bleed out faster when moving?")]
		public bool EnableMoveBleed;
		
		[Tooltip("Multiplier for the Bleed INTERVAL, applied when the character is moving while bleeding. (Values smaller than 1 make the character bleed faster.)")]
		public float MoveBleedMultiplier = 1f;
		
		[NonSerialized]
		private bool bleedingOut;
		private bool moveBleeding;
		private BasicBehaviors behaviors;
		private InventoryModule inventory;
		
		[NonSerialized]
		private DamageData localDamageData;

		private bool dead;

		protected override void Awake()
		{
			base.Awake();
			inventory = Entity.GetComponent<InventoryModule>();
			ApplyingMedKit = false;

			behaviors = Entity.destructable as BasicBehaviors;
		}

		private void Start()
		{
			_currentHealth = MaxHealth;
		}

        private void OnEnable()
        {
            if(Entity is CompoundEntity)
            {
                (Entity as CompoundEntity).agent.MoveStarted += MoveStartEvent;
                (Entity as CompoundEntity).agent.MoveStopped += MoveStopEvent;
            }
        }

        private void OnDisable()
        {
			if (Entity is CompoundEntity)
			{
				(Entity as CompoundEntity).agent.MoveStarted -= MoveStartEvent;
				(Entity as CompoundEntity).agent.MoveStopped -= MoveStopEvent;
			}
		}

        private void CleanUp()
		{
			Destroy(gameObject);
		}
		
		public Action<DamageData> DamagedEvent;
		public Action DeathEvent;
		public Action HealedEvent;
		public Action HealComplete;
		public float Progress { get; private set; }
		
		/// <summary>
		/// Is the <see cref="CompoundEntity"/> currently bleeding out?
		/// </summary>
		/// <returns><c>true</c>, if bleeding out, <c>false</c> otherwise.</returns>
		public bool IsBleeding()
		{
			return bleedingOut;
		}

		/// <summary>
		/// Applies the bleed out.
		/// </summary>
		public void ApplyBleedOut()
		{
			if (bleedOutInterval == 0)
			{
				return;
			}
			
			if (behaviors != null)
			{
				ActionDebugger.Log(behaviors, this, "'{0}' is bleeding out!", behaviors.RichTextName);
			}
			
			bleedingOut = true;
			BleedOutDamage(0);
		}

		/// <summary>
		/// Removes the bleed out.
		/// </summary>
		public void RemoveBleedOut()
		{
			if (behaviors != null)
			{
				ActionDebugger.Log(behaviors, this, "'{0}' is no longer bleeding out!", behaviors.RichTextName);
				
				behaviors.Entity.animationMod.AgentAnimator.SetFloat("Bleeding", 0);
			}

			bleedingOut = false;
			bleedOutTime = 0;
		}

		
		/// <summary>
		/// Kills the character, has a 'DeathEffect' is one is assigned, and allows for death despawn.
		/// </summary>
		public void Die()
		{
			if (dead)
			{
				Debug.LogError(string.Format("'{0}' suffered double death!", Entity.name));
				return;
			}

			if (DeathEffect != null)
			{
				Instantiate(DeathEffect, transform.position, transform.rotation);
			}

			if (Entity.soundListener != null)
			{
				var cEntity = Entity as CompoundEntity;
				if (cEntity != null && cEntity.stats != null && cEntity.stats.gender == GenderType.Female)
				{
					if (DeathSFX_F.Count > 0)
					{
						int i = UnityEngine.Random.Range(0, DeathSFX_F.Count);
						Entity.soundListener.PlaySound(DeathSFX_F[i]);
					}
				} else
					if (DeathSFX.Count > 0)
				{
					int i = UnityEngine.Random.Range(0, DeathSFX.Count);
					Entity.soundListener.PlaySound(DeathSFX[i]);
				}
			}

			bleedingOut = false;

			_deathTimer = 0;
			dead = true;
			if (DeathEvent != null)
			{
				DeathEvent();
			}
		}

		/// <summary>
		/// Revive with maximum health.
		/// </summary>
		public void Revive()
		{
			Revive(MaxHealth);
		}

		/// <summary>
		/// Revive the <see cref="CompoundEntity"/> with a specific amount of health.
		/// </summary>
		/// <param name="Hpback">Amount of health to revive with.</param>
		public void Revive(float Hpback)
		{
			if(!dead)
			{
				return;
			}

			dead = false;
			AddHealth(Hpback);

			if(Entity.destructable != null)
			{
				Entity.destructable.Revive();
			} else
			{
				Debug.LogError("No destructable for handling revival!");
			}
		}


		/// <summary>
		/// Should we handle move bleed when moving.
		/// </summary>
		/// <remarks>Used for <see cref="EnableMoveBleed"/></remarks>
		public void MoveStartEvent()
		{
			SetMoveBleed(true);
		}

		public void MoveStopEvent()
		{
			SetMoveBleed(false);
		}

		/// <summary>
		/// Sets the move bleed state for this <see cref="CompoundEntity"/>
		/// </summary>
		/// <param name="moving">move status. bleeding out or not has no bearing on this function, but this setting will persist (and influence bleed out timing) if 
		/// the character is bleeding out and the value of <see cref="EnableMoveBleed"/> is 'true' </param>
		public void SetMoveBleed(bool moving)
		{
			if (EnableMoveBleed)
			{
				moveBleeding = moving;
			}
			else
			{
                moveBleeding = false;
            }
		}
		private void Update()
		{
			if (!dead) //if I'm alive
			{
				if (bleedingOut)
				{
					bleedOutTime += Time.deltaTime;				
					
					float interval = bleedOutInterval;
					
					//Check to see if the entity is also moving in addition to bleeding out.
					if (moveBleeding)
					{
						interval *= MoveBleedMultiplier;
					}
					

					if (bleedOutTime >= interval)
					{
						float bleedOutDamage = (bleedOutPercentage * MaxHealth);
						BleedOutDamage(bleedOutDamage);
						
						bleedOutTime = 0;						
					}
				}

				_currentHealth = Mathf.Max(0, _currentHealth);

				if (_currentHealth > 0)
				{
					if (_currentHealth < MaxHealth && HealthRegenPerSecond > 0)
					{
						AddHealth(HealthRegenPerSecond * Time.deltaTime);
					}
					else
						if (_currentHealth > 0 && HealthRegenPerSecond < 0)
					{
						RemoveHealth(-HealthRegenPerSecond * Time.deltaTime);
					}

					if (_currentHealth > MaxHealth)
					{
						_currentHealth = MaxHealth;
					}
				}
			}

			if (dead && DespawnAfterDeath)
			{
				_deathTimer += Time.deltaTime;

				if (_deathTimer >= DeathDespawnTime)
				{
					CleanUp();
				}
			}
		}
		
		/// <summary>
		/// Is the <see cref="CompoundEntity"/> dead
		/// </summary>
		/// <returns><c>true</c>, if dead, <c>false</c> otherwise.</returns>
		public bool IsDead()
		{
			return dead;
		}

		/// <summary>
		/// Gets the health of the <see cref="CompoundEntity"/> as a percentage.
		/// </summary>
		/// <returns>The health percent.</returns>
		public float CurrentHealthPercent()
		{
			return _currentHealth / MaxHealth;
		}

		/// <summary>
		/// The current amount of health the <see cref="CompoundEntity"/> has
		/// </summary>
		/// <returns>The CompoundEntity's health.</returns>
		public float CurrentHealth()
		{
			return _currentHealth;
		}

		/// <summary>
		/// remove health from the <see cref="CompoundEntity"/>. Use <see cref="AddHealth"/> to add health to the character.
		/// </summary>
		/// <param name="health">the amount of health to remove</param>
		public void RemoveHealth(float health)
		{
			RemoveHealth(health, false);
		}

		/// <summary>
		/// remove health from the <see cref="CompoundEntity"/>. (this function allows to engage/disengage the DamagedEffect) Use <see cref="AddHealth"/> to add health to the character.
		/// </summary>
		/// <param name="health">the amount of health to remove</param>
		/// <param name="ShowDamageEffect">show a damaged effect, if one is assigned.</param>
		public void RemoveHealth(float health, bool ShowDamageEffect)
		{
			RemoveHealth(health, ShowDamageEffect, transform, false);
		}

		/// <summary>
		/// Used to Change the maxHealth of a destructableEntity
		/// </summary>
		/// <param name="modifier">amount we're changing maxhealth by (use negative to decrease health)</param>
		public void AdjustMaxHealth(float modifier)
		{
			//Adjust the percentage of current health remaining when maximum changes.
			var currentPerc = _currentHealth / MaxHealth;
			
			MaxHealth = Mathf.Max(1, MaxHealth + modifier);

			_currentHealth = currentPerc * MaxHealth;
			
			if (HealedEvent != null)
			{
				HealedEvent();
			}
		}

		public void BleedOutDamage(float health)
		{
			RemoveHealth(health, true, transform, true);
			
			//give custom blend tree a failure param to move into
			if (Entity is CompoundEntity)
			{
				float percent = (MaxHealth - _currentHealth) / MaxHealth;
				(Entity as CompoundEntity).animationMod.AgentAnimator.SetFloat("Bleeding", percent);
			}
		}

		public void RemoveHealth(float health, bool ShowDamageEffect, Transform fxParent, bool fromBleedOut)
		{
			
			var dd = new DamageData();
			dd.fromBleedOut = fromBleedOut;
			dd.damage = health;
			dd.showDamageFX = ShowDamageEffect;
			dd.fxParent = fxParent;
			
			localDamageData = dd;
			
			RemoveHealth(dd);
		}

		/// <summary>
		/// Remove health from the <see cref="CompoundEntity"/> according to the <paramref name="damageData"/>.
		/// </summary>
		/// <param name="damageData">The <see cref="DamageData"/> associated with this attack.</param>
		public void RemoveHealth(DamageData damageData)
		{
			var fx = damageData.fromBleedOut ? BleedOutEffect : DamagedEffect;
			var priorHealth = _currentHealth;
			
			if (!_invulnerable)
			{
				_currentHealth -= damageData.damage;
			}

			//if i'm not already bleeding out.
			if (!bleedingOut)
			{
				//bleed percentage.
				var percent = 1 - (_currentHealth / priorHealth);

				if (UnityEngine.Random.value <= percent)
				{
					//start bleeding out
					ApplyBleedOut();
				}
			}

			_currentHealth = Mathf.Max(0, _currentHealth);

			if (_currentHealth == 0 && !dead)
			{
				Entity.destructable.Die(damageData);
			}

			if (damageData.showDamageFX && fx != null)
			{
				if (_currentHealth > 0)
				{
					Instantiate(fx, damageData.fxParent.position, damageData.fxParent.rotation);
				}
			}


			//don't use sound of being hurt if the damage comes from bleeding out.
			if (Entity.soundListener != null && !damageData.fromBleedOut)
			{
				var cEntity = Entity as CompoundEntity;
				if (cEntity != null && cEntity.stats != null && cEntity.stats.gender == GenderType.Female)
				{
					if (DamagedSFX_F != null && DamagedSFX_F.Count > 0)
					{
						int i = UnityEngine.Random.Range(0, DamagedSFX_F.Count);
						Entity.soundListener.PlaySound(DamagedSFX_F[i]);
					}
				} else if (DamagedSFX != null && DamagedSFX.Count > 0)
				{
					int i = UnityEngine.Random.Range(0, DamagedSFX.Count);
					Entity.soundListener.PlaySound(DamagedSFX[i]);
				}
			}

			LastHitAmount = damageData.damage;

			if (IsDead() == true)
			{
				return;
			}

			if (DamagedEvent != null)
			{
				DamagedEvent(damageData);
			}
		}

		public void CancelHeal()
		{
			ApplyingMedKit = false;
			StopAllCoroutines();
		}

		public bool RequestUseMedKit()
		{
			if (ApplyingMedKit)
			{
				return false;
			}

			if (_currentHealth >= MaxHealth) //no overheal!
			{
				return false;
			}

			ApplyingMedKit = true;
			return true;
		}

		/// <summary>
		/// Apply a <see cref="MedKitItem"/> to this <see cref="BaseModule{T}"/> or the <paramref name="container"/>'s <see cref="InventoryModule"/>
		/// </summary>
		/// <param name="slot">The inventory slot containing the <paramref name="medkit"/></param>
		/// <param name="container">the inventory container to apply the <paramref name="medkit"/> to. If null, will apply to this <see cref="BaseModule{T}"/>'s <see cref="InventoryModule"/></param>
		public void ApplyMedkit(InventorySlot slot, InventoryModule container)
		{			
			var medkit = (MedKitItem) slot.Item; 
			StartCoroutine(ApplyMedkitRoutine(slot, container == null ? inventory : container));
		}

		private IEnumerator ApplyMedkitRoutine(InventorySlot slot, InventoryModule container)
		{
			if (container != inventory)
			{
				ApplyingMedKit = true;
			}

			var medkit = (MedKitItem)slot.Item;
			float t = 0;

			while (t < medkit.useTime)
			{
				if (dead)
				{
					ApplyingMedKit = false;
					yield break;
				}

				t += Time.deltaTime;
				Progress = t / medkit.useTime;

				yield return null;
			}



			Heal(medkit);
			container.Use(slot, 1);
		}

		private void Heal(MedKitItem medkit)
		{
			if (!ApplyingMedKit)
			{
				throw new InvalidOperationException("Heal function was called but the internal state 'ApplyingMedKit' is currently False. This should not be possible.");
			}

			RemoveBleedOut();
			StartCoroutine(HealRoutine(medkit.applicationTime, medkit.health));
		}

		private IEnumerator HealRoutine(float time, float amount)
		{
			ApplyingMedKit = false;

			if (HealComplete != null)
			{
				HealComplete();
			}

			float rate = amount / time;
			float t = 0;
			while (t < time)
			{
				t += Time.deltaTime;

				if (dead)
				{
					yield break;
				}

				AddHealth(rate * Time.deltaTime);
				yield return null;
			}
		}

		/// <summary>
		/// Add or Subtract from the CompoundEntity's health.
		/// </summary>
		/// <param name="health">Add (if positive) or subtract (if negative) health</param>
		public void AddHealth(float health)
		{
			_currentHealth += health;

			if (_currentHealth > MaxHealth)
			{
				_currentHealth = MaxHealth;
			}

			LastHitAmount = health;

			if (HealedEvent != null)
			{
				HealedEvent();
			}
		}
	}
}
