/*
 * Asset that wraps text in rich-text bold, italic and colour tags for styled debug output.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Debugging {
    public class DebugStyleToken : ScriptableObject
    {

        const string BOLD = "<b>{0}</b>";
        const string ITALIC = "<i>{0}</i>";
        const string COLOR = "<color={0}>{1}</color>";

        public bool bold = false;
        public bool italic = false;
        public bool tint = false;
        public Color color = Color.white;

        
        public string HexColor { get { return "#" + ColorUtility.ToHtmlStringRGBA(color); } }

        public string GetString(string input)
        {
            var returnValue = input;
            returnValue = bold ? string.Format(BOLD, returnValue) : returnValue;
            returnValue = italic ? string.Format(ITALIC, returnValue) : returnValue;
            // Tags nest with bold innermost and colour outermost, so bold plus a red tint turns
            // "x" into <color=#FF0000FF><b>x</b></color>.
            returnValue = tint ? string.Format(COLOR, HexColor, returnValue) : returnValue;
            return returnValue;
        }

        
        public static DebugStyleToken Default {
            get{
                // Each read builds a new unsaved instance with every style turned off.
                DebugStyleToken returnValue = ScriptableObject.CreateInstance<DebugStyleToken>();
                returnValue.name = "Default DebugStyleToken";
                return returnValue;
            }
        }
    }

}
