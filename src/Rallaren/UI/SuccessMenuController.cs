using UnityEngine;
using RENNOTIA.Rallaren.Core;

namespace RENNOTIA.Rallaren.UI {

	public class SuccessMenuController : MenuGUIController {
		public void ResetExperience()
		{
			GameManager.current.Reset();
		}
	}
}
