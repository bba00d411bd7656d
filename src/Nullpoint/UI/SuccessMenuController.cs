/*
 * Success menu whose one action resets the experience through the game manager.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Core;

namespace RENNOTIA.Nullpoint.UI {

	public class SuccessMenuController : MenuGUIController {
		public void ResetExperience()
		{
			GameManager.current.Reset();
		}
	}
}
