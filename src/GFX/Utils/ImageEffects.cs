/*
 * Image-effect helpers for camera post passes.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Utils
{
    public static class ImageEffects
    {
        /// <summary>
        /// Makes dst the active target, clears it as clear says, then draws the quad through the
        /// projection with the material, src bound to it under srcTexProp. Only the quad's area of
        /// dst is drawn; the rest keeps what the clear left.
        /// </summary>
        public static void BlitWithMaterial(Material material, RenderTexture src, RenderTexture dst, Matrix4x4 projection, Quad quad, ClearInstructions clear, string srcTexProp)
        {
            RenderTexture.active = dst;
            ClearInstructions.Invoke(clear);
            material.SetTexture(srcTexProp, src);

            GL.PushMatrix();
            GL.LoadProjectionMatrix(projection);
            material.SetPass(0);
            GL.Begin(GL.QUADS);
            GL.TexCoord2(quad.texcoords.bl.x, quad.texcoords.bl.y);
            GL.Vertex(quad.position.bl);
            GL.TexCoord2(quad.texcoords.br.x, quad.texcoords.br.y);
            GL.Vertex(quad.position.br);
            GL.TexCoord2(quad.texcoords.tr.x, quad.texcoords.tr.y);
            GL.Vertex(quad.position.tr);
            GL.TexCoord2(quad.texcoords.tl.x, quad.texcoords.tl.y);
            GL.Vertex(quad.position.tl);
            GL.End();
            GL.PopMatrix();
        }
    }
}
