/*
 * Ends the run by asking the global menu manager to show the success screen.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    public class LeaveMapButtonController : MonoBehaviour
    {
        public void EndExperience()
        {
            MenuGUIManager.current.InitializeSuccessScreen();
        }
    }
}
