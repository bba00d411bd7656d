/*
 * Opens the configured Url through Application.OpenURL whenever Launch is called.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    public class LaunchUrl : MonoBehaviour
    {
        public string Url;
        public void Launch()
        {
            Application.OpenURL(Url);
        }
    }
}
