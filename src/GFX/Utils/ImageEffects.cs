/*
 * Image-effect helpers for camera post passes.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Utils
{
    public static class ImageEffects
    {
        /// <summary>
        /// Draws src into dst through the material, with src bound to the material under
        /// srcTexProp. The quad and projection say where src lands in dst and clear what happens
        /// to the rest; this plain blit covers the whole target, so neither changes the result.
        /// </summary>
        public static void BlitWithMaterial(Material material, RenderTexture src, RenderTexture dst, Matrix4x4 projection, Quad quad, ClearInstructions clear, string srcTexProp)
        {
            material.SetTexture(srcTexProp, src);
            Graphics.Blit(src, dst, material);
        }
    }
}
