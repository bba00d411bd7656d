/*
 * When the start menu starts, it marks the first crew member's acquisition as in progress.
 * BeginExperience completes that acquisition, plays the close animation and the button sound, and
 * dismisses the menu.
 */
using System.Collections;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI {

	public class StartMenuController : MenuGUIController {

		private Animator animator;

		public AudioClip ButtonSFX;
		public float CloseTime = 5.0f;

		public new void Start()
		{
			CrewManager.current.initialCrewMember.crewAcquisition.AcquireInProgress();
			animator = GetComponent<Animator>();
		}

		public void BeginExperience()
		{
			CrewManager.current.initialCrewMember.crewAcquisition.ForceAcquire();

			//close menu after some time
			animator.SetTrigger("CloseTrigger");
			Dismiss();
			
			if (ButtonSFX != null)
			{
				GUIAudioManager.current.PlaySound(ButtonSFX);	
			}
		}

		/// <summary>
		/// With an Animator, the menu stays active for CloseTime seconds (5 by default) while the
		/// close animation plays, then it is deactivated. Without one, the base dismissal runs at
		/// once.
		/// </summary>
		public override void Dismiss()
		{
			if (animator != null)
			{
				StartCoroutine(DismissCoroutine());
			}
			else
			{
				base.Dismiss();
			}
		}

		private IEnumerator DismissCoroutine()
		{
			yield return new WaitForSeconds(CloseTime);
			gameObject.SetActive(false);
		}
	}
}
