/*
 * Menu whose reset action restarts the experience through the game manager.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Core;

namespace RENNOTIA.Nullpoint.UI {

	public class ResetMenuController : MenuGUIController  {

		public void ResetExperience()
		{
			GameManager.current.Reset();
		}
	}
}
