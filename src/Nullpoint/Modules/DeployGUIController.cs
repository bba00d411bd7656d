/*
 * Shows or hides a crew member's line-of-sight wedge. The wedge appears only when the crew member
 * is selected, deployed (or RequireDeployment is off) and not force-hidden. Initialize, run from
 * OnEnable, subscribes to selection, deploy and equipment events, and OnDisable removes them. Each
 * event updates a flag and re-runs EvaluateDeployVisibility, which, before showing the wedge,
 * sizes it from the equipped weapon or from the defaults.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.SimpleSelect;
namespace RENNOTIA.Nullpoint.Modules 
{
	public class DeployGUIController : MonoBehaviour
	{
		public CompoundEntity myCrewEntity;
		public Transform LoSAngleGroup;
		public Transform AngleLeft;
		public Transform AngleRight;
		public Transform ScalarLeft;
		public Transform ScalarRight;

		public bool RequireDeployment = true;
		public float DefaultRange = 0.5f;
		public float DefaultAngle = 45f;
		public float AngleOffsetFromBase = 1f;

		/// <summary>
		/// Mirror the last events received; deployed starts false and changes only through
		/// DeployEvent.
		/// </summary>
		bool selected = false;
		bool deployed = false;
		bool forceHide = false;
		bool initialized = false;

		// Used by crew device managers, open any door they're trying to use.
		// in effectively allows slaving.
		public void ForceHide(bool hidden)
		{
			forceHide = hidden;
			EvaluateDeployVisibility();
		}

		public bool IsVisible()
		{
			return LoSAngleGroup.gameObject.activeSelf;
		}

		public bool IsInitialized()
		{
			return initialized;
		}
		
		
		private void OnEnable()
		{
			// Hidden first so the wedge stays off when there is no entity or Initialize has
			// already run.
			SetVisibleAngles(false);
			Initialize();
		}

		public void Initialize()
		{
			// The initialized guard prevents subscribing twice; OnDisable clears it, so a later
			// enable subscribes again.
			if (myCrewEntity != null && !initialized) {
				
				// Runs before selected is read below, so it uses the previous flag values.
				EvaluateDeployVisibility();
				if (myCrewEntity.selectableMod != null) {
					// Reads the current selection because a select event may have fired before
					// this subscription.
					selected = myCrewEntity.selectableMod.IsSelected();
					myCrewEntity.selectableMod.SelectedEvent += SelectedEvent;
					myCrewEntity.selectableMod.DeselectedEvent += DeselectedEvent;
				}
				
				if (myCrewEntity.agent != null) {
					myCrewEntity.agent.Deployed +=  DeployEvent;
				}
				
				if (myCrewEntity.weaponMod != null) {
					myCrewEntity.weaponMod.EquipmentChanged += EquipmentEvent;
				}
				
				initialized = true;
			}
		}
		
		private void OnDisable()
		{
			// Unsubscribes only if Initialize finished, matching what was added.
			if (initialized) {
				if (myCrewEntity.selectableMod != null) {
					myCrewEntity.selectableMod.SelectedEvent -= SelectedEvent;
					myCrewEntity.selectableMod.DeselectedEvent -= DeselectedEvent;
				}

				if (myCrewEntity.agent != null) {
					myCrewEntity.agent.Deployed -= DeployEvent;
				}

				if (myCrewEntity.weaponMod != null) {
					myCrewEntity.weaponMod.EquipmentChanged -= EquipmentEvent;
				}
				initialized = false;
			}
		}
		
		void EquipmentEvent(WeaponController weapon)
		{
			EvaluateDeployVisibility();
		}
		
		
		void DeployEvent(bool isDeployed)
		{
			deployed = isDeployed;
			EvaluateDeployVisibility();
		}
		
		void SelectedEvent()
		{
			selected = true;
			EvaluateDeployVisibility();
		}
		
		void DeselectedEvent()
		{
			selected = false;
			EvaluateDeployVisibility();
		}

		private void SetVisibleAngles(bool visible)
		{
			if (LoSAngleGroup != null) {
				LoSAngleGroup.gameObject.SetActive(visible);
			}
		}
		
		
		
		// Evaluates the current state, determines if crew is ready to show LoS
		public void EvaluateDeployVisibility()
		{
			if (selected && (deployed || !RequireDeployment) && !forceHide) {
				UpdateAnglesAndRange();
				SetVisibleAngles(true);
			} 
			else {
				SetVisibleAngles(false);
			}
		}



		private void UpdateAnglesAndRange()
		{
			float distance = DefaultRange;
			if (myCrewEntity.weaponMod != null && myCrewEntity.weaponMod.Weapon != null) {
				distance = myCrewEntity.weaponMod.Weapon.Item.MaxRange;
			}
			SetRange(ScalarLeft, distance);
			SetRange(ScalarRight, distance);

			float angle = DefaultAngle;
			if (myCrewEntity.weaponMod != null && myCrewEntity.weaponMod.Weapon != null) {
				// Half the weapon angle goes on each side. An angle of 90 puts AngleLeft at -45
				// and AngleRight at 45.
				angle = myCrewEntity.weaponMod.Weapon.Item.DeployedAttackAngle / 2f;
			}
			
			SetAngles(AngleLeft, -angle);
			SetAngles(AngleRight, angle);
		}
		
		private void SetAngles(Transform LoSAngle, float angle)
		{
			if (LoSAngle != null) {
				Vector3 eulerAngles = LoSAngle.transform.localEulerAngles;
				eulerAngles.y = angle;
				LoSAngle.transform.localEulerAngles = eulerAngles;
			}
		}
		
		private void SetRange(Transform scalar, float distance)
		{
			if (scalar != null) {
				Vector3 scale = scalar.transform.localScale;
				scale.y = distance;
				Vector3 position = scalar.transform.localPosition;
				// Stretches the bar along local y to the range and shifts it forward by half that
				// plus the base offset. A distance of 4 with an offset of 1 gives a z of 3.
				position.z = distance / 2f + AngleOffsetFromBase;
				scalar.transform.localScale = scale;
				scalar.transform.localPosition = position;
			}
		}
	}
}
