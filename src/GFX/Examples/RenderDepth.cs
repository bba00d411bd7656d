/*
 * Camera image effect that pushes the camera image through a depth-greyscale material. OnEnable
 * turns the component off when the camera generates no depth texture, and creates the material
 * only once across repeated enables.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Examples
{
    /// <summary>
    /// Example script for rendering Depth as Greyscale.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class RenderDepth : MonoBehaviour
    {
        Material mat;

        private void OnEnable()
        {
            var cam = GetComponent<Camera>();
            // A bit test, so modes combining Depth with other flags still pass.
            if ((cam.depthTextureMode & DepthTextureMode.Depth) == 0)
            {
                Debug.LogError(string.Format("Camera '{0}' does not Render a Depth texture.", cam.name));
                enabled = false;
            }
            if(mat == null)
            {
                mat = new Material(Shader.Find("Hidden/RENNOTIA/ImageFX/DepthGreyscale"));
            }
        }

        void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            Graphics.Blit(src, dest,mat);
        }
    }
}
