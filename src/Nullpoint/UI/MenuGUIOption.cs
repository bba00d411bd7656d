/*
 * Option entry pairing an icon and label with a MenuAction; Execute forwards directly to that
 * action's Execute.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class MenuGUIOption : MonoBehaviour
    {
        public MenuAction action;
        public Image Icon;
        public Text OptionText;

        private MenuGUIController myController;
        
        public void Execute()
        {
            action.Execute();
            
        }
    }
}
