/*
 * The icon shown while a crew member waits for a target to use an item on. Enabling or disabling
 * this component shows or hides its Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class UseOnIcon : MonoBehaviour
    {
        public Image image;

        void OnEnable()
        {
            image.enabled = true;
        }

        void OnDisable()
        {
            image.enabled = false;
        }

        public void SetImage(Sprite sprite)
        {
            image.sprite = sprite;
        }
    }
}
