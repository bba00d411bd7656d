/*
 * Drives one crew member's overhead display: name, health bar, bleeding icons, damage numbers and
 * an interaction progress bar. OnEnable subscribes to the entity's stats, health, selection and
 * movement events, and OnDisable removes the same handlers. Each handler switches elements on or
 * off through the SetVisible helpers. The display type settings decide whether selection shows an
 * element. Damage shows the health bar and a running damage total, and Update counts a timeout
 * down before hiding them again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
	public class GUIController : MonoBehaviour
	{
		/// <summary>
		/// Entity whose events this display follows; registration in OnEnable only subscribes if
		/// this is assigned by then.
		/// </summary>
		[HideInInspector]
		public CompoundEntity myCrewEntity;

		//Elements
		//Name
		public Text Name;
		public GUIElementDisplayType DisplayName = GUIElementDisplayType.WhenSelected;

		//Health Bar
		public EnergyBar HealthBar;
		public GUIElementDisplayType DisplayHealth = GUIElementDisplayType.WhenSelected;
		public bool DisplayHealthOnDamageTaken = true;
		/// <summary>
		/// Seconds the health bar and damage number stay up after the last qualifying health
		/// change.
		/// </summary>
		public float DamageOnHealthTimeOut = 2.0f;

		//Bleeding Icons
		public GameObject BleedingIconGroup;
		public Image BleedingIcon;
		public Image MoveBleedingIcon;

		//Damage Text
		public Text DamageText;
		public GameObject HealthContainer;
		public bool DisplayDamageNumbers = true;
		/// <summary>
		/// Seconds left before the damage display hides; it only counts down while TimeOutActive is
		/// set.
		/// </summary>
		private float DamageTimeOutTracker;
		private bool TimeOutActive;
		/// <summary>
		/// Sum of hits since the timeout last expired, shown as the damage number.
		/// </summary>
		private float AccumulatedDamage;
		private Animator DamageTextAnimController;

		//Progress Bar
		public EnergyBar ProgressBar;

		//Progress Text
		public Text ProgressAction;
		public bool DisplayProgressText = true;

		//Container Groups
		public GameObject ProgressContainer;



		/// <summary>
		/// Applies the GUI settings for this UI element.
		/// </summary>
		public void ApplyGUISettings()
		{
			// The progress bar and damage number start hidden; the progress bar change lands at
			// the end of the frame.
			SetVisibleProgressBar(false);
				
			SetVisibleDamageNumbers(false);

			SetVisibleProgressText(DisplayProgressText);

			// Selection-dependent elements follow the current selection state here; the Never and
			// Always checks below run afterwards and take precedence.
			if (myCrewEntity != null && myCrewEntity.selectableMod != null)
			{
				if (myCrewEntity.healthMod != null)
				{
					SetVisibleBleedingIcons(myCrewEntity.healthMod.IsBleeding());
				}
				

				var selectableState = myCrewEntity.selectableMod.IsSelected();
				if (DisplayName == GUIElementDisplayType.WhenSelected)
				{
					SetVisibleName(selectableState);
				}

				if (DisplayHealth == GUIElementDisplayType.WhenSelected)
				{
					SetVisibleHealthBar(selectableState);
				}
			}


			if (DisplayName == GUIElementDisplayType.Never)
			{
				SetVisibleName(false);
			}
			else if (DisplayName == GUIElementDisplayType.Always)
			{
				SetVisibleName(true);
			}

			if (DisplayHealth == GUIElementDisplayType.Never)
			{
				SetVisibleHealthBar(false);
			}
			else if (DisplayHealth == GUIElementDisplayType.Always)
			{
				SetVisibleHealthBar(true);
			}
		}

		/// <summary>
		/// Initializes the GUI for Agent.
		/// </summary>
		public void Initialize()
		{
			RegisterEvents();
		}

		private void OnEnable()
		{
			Initialize();

			// Looked up after registration; SetVisibleDamageNumbers skips the animation trigger
			// while this is null.
			DamageTextAnimController = DamageText.GetComponent<Animator>();
		}


		/// <summary>
		/// Removes exactly the handlers RegisterEvents added, behind the same null checks, so a
		/// disabled display stops reacting to the entity.
		/// </summary>
		private void OnDisable()
		{
			//Remove Events

			if (myCrewEntity != null)
			{
				if (myCrewEntity.stats != null)
				{
					myCrewEntity.stats.NameChange -= UpdateName;
				}
				
				if (myCrewEntity.healthMod != null)
				{
					myCrewEntity.healthMod.DamagedEvent -= UpdateHealth;
					myCrewEntity.healthMod.HealedEvent -= UpdateHealth;
					myCrewEntity.healthMod.DeathEvent -= UpdateHealth;
				}
				
				if (myCrewEntity.selectableMod != null)
				{
					myCrewEntity.selectableMod.SelectedEvent -= SelectedEventRaised;
					myCrewEntity.selectableMod.DeselectedEvent -= DeselectedEventRaised;
				}
				
				if (myCrewEntity.agent != null)
				{
					myCrewEntity.agent.MoveStarted -= MoveStartEvent;
					myCrewEntity.agent.MoveStopped -= MoveStopEvent;
				}
			}
		}

		/// <summary>
		/// Associates the GUI elements to the Agent events.
		/// </summary>
		private void RegisterEvents()
		{
			if (myCrewEntity != null)
			{
				if (myCrewEntity.stats != null)
				{
					// The name is copied once here; later changes arrive through NameChange.
					Name.text = myCrewEntity.stats.Name;
					myCrewEntity.stats.NameChange += UpdateName;
				}


				if (myCrewEntity.healthMod != null)
				{
					myCrewEntity.healthMod.DamagedEvent += UpdateHealth;
					myCrewEntity.healthMod.HealedEvent += UpdateHealth;
					myCrewEntity.healthMod.DeathEvent += UpdateHealth;
				}


				if (myCrewEntity.selectableMod != null)
				{
					myCrewEntity.selectableMod.SelectedEvent += SelectedEventRaised;
					myCrewEntity.selectableMod.DeselectedEvent += DeselectedEventRaised;
				}

				if (myCrewEntity.agent != null)
				{
					myCrewEntity.agent.MoveStarted += MoveStartEvent;
					myCrewEntity.agent.MoveStopped += MoveStopEvent;
				}
			}
		}

		private void Update()
		{
			UpdateDamageNumberVisibility();
		}

		private void UpdateDamageNumberVisibility()
		{
			//Damage Number 
			//Switch back to unselected after timeOut
			if (DisplayHealthOnDamageTaken && TimeOutActive)
			{
				// Counts down by frame time; the expiry branch runs on the first frame after the
				// tracker reaches zero or below.
				if (DamageTimeOutTracker > 0.0f)
				{
					DamageTimeOutTracker -= Time.deltaTime;
				}
				else
				{
					DamageTimeOutTracker = 0.0f;
					SetVisibleDamageNumbers(false);

					// After the timeout the health bar returns to its selection-based visibility;
					// with Always it simply stays shown.
					if (myCrewEntity != null && myCrewEntity.selectableMod != null)
					{
						var selectableState = myCrewEntity.selectableMod.IsSelected();
						if (DisplayHealth == GUIElementDisplayType.WhenSelected)
						{
							SetVisibleHealthBar(selectableState);
						}
					}
					if (DisplayHealth == GUIElementDisplayType.Never)
					{
						SetVisibleHealthBar(false);
					}

					// Resetting the total makes the next hit start a new sum.
					AccumulatedDamage = 0.0f;
					TimeOutActive = false;
				}
			}
		}

		private void SelectedEventRaised()
		{
			if (DisplayHealth == GUIElementDisplayType.WhenSelected)
			{
				SetVisibleHealthBar(true);
				// Health may have changed while the bar was hidden, so its value is refreshed as
				// it reappears.
				SetHealthPercent(myCrewEntity.healthMod.CurrentHealthPercent());
			}
			if (DisplayName == GUIElementDisplayType.WhenSelected)
			{
				SetVisibleName(true);
			}
		}

		private void DeselectedEventRaised()
		{
			if (DisplayHealth == GUIElementDisplayType.WhenSelected)
			{
				SetVisibleHealthBar(false);
			}
			if (DisplayName == GUIElementDisplayType.WhenSelected)
			{
				SetVisibleName(false);
			}
		}

		private void MoveStartEvent()
		{
			SetMoveBleedingIcon(true);
		}

		private void MoveStopEvent()
		{
			SetMoveBleedingIcon(false);
		}

		/// <summary>
		/// Handler for events without damage data; passing null shows the health bar and restarts
		/// the timeout but adds no damage number.
		/// </summary>
		private void UpdateHealth()
		{
			UpdateHealth(null);
		}
		private void UpdateHealth(Data.DamageData damageData)
		{
			//Update Bleeding icon visibility..
			if (myCrewEntity.healthMod != null)
			{
				SetVisibleBleedingIcons(myCrewEntity.healthMod.IsBleeding());
			}

			//Show Health based on settings.
			if (DisplayHealthOnDamageTaken)
			{
				// Bleed-out ticks neither pop up the bar nor restart the timeout, though they can
				// still add to the damage total below.
				if (damageData == null || !damageData.fromBleedOut)
				{
					if (DisplayDamageNumbers && damageData != null)
					{
						SetVisibleDamageNumbers(true);
					}
					SetVisibleHealthBar(true);

					// Every qualifying change restarts the full timeout, so a stream of hits keeps
					// the display up.
					DamageTimeOutTracker = DamageOnHealthTimeOut;
					TimeOutActive = true;
				}
			}


			//Update the health bar percent.
			if (HealthContainer.activeSelf && HealthBar.enabled)
			{
				// The percent is only written while the bar is visible and enabled.
				SetHealthPercent(myCrewEntity.healthMod.CurrentHealthPercent());
			}

			//Update the damage text element.
			if ((DisplayDamageNumbers || DisplayHealthOnDamageTaken) && damageData != null)
			{
				// Adds the health module's last hit amount rather than a value from damageData;
				// for hits of 15 and 10 inside one timeout the text reads 25.
				AccumulatedDamage += myCrewEntity.healthMod.LastHitAmount;
				SetDamageNumber(AccumulatedDamage);
			}
		}

		private void UpdateName(string newName)
		{
			Name.text = newName;
		}

		public void SetHealthPercent(float percent)
		{
			// percent is a fraction; the int cast truncates, so 0.456 becomes 45.
			HealthBar.valueCurrent = (int)(percent * 100);
		}

		public void CleanUp()
		{
			gameObject.SetActive(false);
		}

		public void StartNewInteraction()
		{
			ProgressBar.valueCurrent = 0;
			SetVisibleProgressBar(true);
		}

		public void CompleteInteraction(bool success)
		{
			ProgressBar.valueCurrent = 0;
			SetVisibleProgressBar(false);
		}

		public void SetInteractionProgress(float percent)
		{
			ProgressBar.valueCurrent = (int)(percent * 100);
		}

		/* 
		 * The following functions are for extra layer of control for enabling/disabling elements.
		 * Single source of true for visibility that will be used by the editor, internal final control, as well as hiding individual elements during debugging.
		 */
		private void SetVisibleHealthBar(bool active)
		{
			HealthContainer.SetActive(active);
		}

		private void SetVisibleName(bool active)
		{
			Name.gameObject.SetActive(active);
		}

		/// <summary>
		/// While moving with move bleeding enabled, the moving icon replaces the static one;
		/// otherwise the static icon shows and the moving one hides.
		/// </summary>
		private void SetMoveBleedingIcon(bool active)
		{
			if (BleedingIcon != null)
			{
				if (myCrewEntity.healthMod != null && myCrewEntity.healthMod.EnableMoveBleed)
				{
					BleedingIcon.gameObject.SetActive(!active);
				}
				else
				{
					BleedingIcon.gameObject.SetActive(true);
				}
			}

			if (MoveBleedingIcon != null)
			{
				if (myCrewEntity.healthMod != null && myCrewEntity.healthMod.EnableMoveBleed)
				{
					MoveBleedingIcon.gameObject.SetActive(active);
				}
				else
				{
					MoveBleedingIcon.gameObject.SetActive(false);
				}
			}
		}

		private void SetVisibleBleedingIcons(bool active)
		{
			if (BleedingIconGroup != null)
			{
				BleedingIconGroup.SetActive(active);
			}
		}

		private void SetVisibleProgressBar(bool active)
		{
			// The change is applied by a coroutine at the end of the current frame, not
			// immediately.
			StartCoroutine(ProgressBarVisibilityRoutine(active));
		}

		private void SetVisibleProgressText(bool active)
		{
			ProgressAction.gameObject.SetActive(active);
		}

		private void SetVisibleDamageNumbers(bool active)
		{
			DamageText.gameObject.SetActive(active);
			if (active && DamageTextAnimController != null)
			{
				// Firing the trigger each time the text appears restarts its animation.
				DamageTextAnimController.SetTrigger("InitializeAnim");
			}
		}

		private void SetDamageNumber(float number)
		{
			// Mathf.RoundToInt rounds to the nearest integer, so 12.6 displays as 13.
			DamageText.text = Mathf.RoundToInt(number).ToString();
		}

		System.Collections.IEnumerator ProgressBarVisibilityRoutine(bool active)
		{
			yield return new WaitForEndOfFrame();
			ProgressContainer.SetActive(active);
		}
	}
}
