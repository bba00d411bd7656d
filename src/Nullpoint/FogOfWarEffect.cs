/*
 * Draws fog of war over the camera image in two passes each frame. First the manager's Buffer is
 * blitted into rt through the mask material, with LiveBuffer as the mask and blendColor as the
 * tint. Then rt is blended over the camera image into the destination. rt follows the source size
 * and is shown on debugRenderer when one is set. The frustum helpers project the viewport corners
 * onto the manager's fog plane and map them to buffer coordinates, and the gizmo uses them.
 */
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.GFX;
using RENNOTIA.GFX.Utils;
using UnityEngine;

namespace RENNOTIA.Nullpoint
{
    [RequireComponent(typeof(Camera))]
    public class FogOfWarEffect : MonoBehaviour
    {
        public Shader blendShader;
        public Shader maskShader;
        public Color blendColor;
        Material blendMaterial;
        Material maskMaterial;
        public Renderer debugRenderer;
        Camera cam;

        public RenderTexture rt;
        public ClearInstructions clearInstructions = new ClearInstructions(false, true, Color.black, 0f);

        void Awake()
        {
            cam = GetComponent<Camera>();
            if (debugRenderer != null)
            {
                // Reading material makes a per-renderer copy, and assigning it back as
                // sharedMaterial makes later texture updates affect only that copy.
                debugRenderer.sharedMaterial = debugRenderer.material;
            }
            // Sized to the screen here, but rebuilt in OnRenderImage whenever the source size
            // differs.
            rt = new RenderTexture(Screen.width, Screen.height, 0);
            rt.name = "FOW Effect Buffer";
            blendMaterial = new Material(blendShader);
            maskMaterial = new Material(maskShader);
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            RenderTexture buffer = FogOfWarManager.Instance.Buffer;
            RenderTexture liveBuffer = FogOfWarManager.Instance.LiveBuffer;
            // A resolution or window change alters the source size; the old texture is released
            // and destroyed before a matching one replaces it.
            if(rt.width != source.width || rt.height != source.height)
            {
                rt.Release();
                Destroy(rt);
                rt = new RenderTexture(source.width, source.height, 0);
            }
            maskMaterial.SetColor("_Tint", blendColor);
            maskMaterial.SetTexture("_MaskTex", liveBuffer);
            // This pass must run before the blend, which reads rt as _BlendTex.
            ImageEffects.BlitWithMaterial(maskMaterial, buffer, rt, cam.projectionMatrix, FogOfWarManager.Instance.Quad, clearInstructions, "_MainTex");

            if (debugRenderer != null)
            {      
                debugRenderer.sharedMaterial.SetTexture("_MainTex", rt);
            }
            blendMaterial.SetTexture("_BlendTex", rt);
            blendMaterial.SetColor("_Tint", Color.white);
            Graphics.Blit(source, destination, blendMaterial);
        }

        /// <summary>
        /// Returns the fog-plane points for viewport corners (0,0), (1,0), (1,1) and (0,1), in that
        /// order; the Raycast results are not checked, so each point assumes its ray reaches the
        /// plane.
        /// </summary>
        Vector3[] GetFrustumFogPlaneIntersection()
        {
            Plane fogPlane = FogOfWarManager.Instance.plane;

            Ray topLeftRay = cam.ViewportPointToRay(new Vector3(0, 0, 0));
            Ray topRightRay = cam.ViewportPointToRay(new Vector3(1, 0, 0));
            Ray bottomRightRay = cam.ViewportPointToRay(new Vector3(1, 1, 0));
            Ray bottomLeftRay = cam.ViewportPointToRay(new Vector3(0, 1, 0));

            float topLeftEnter;
            fogPlane.Raycast(topLeftRay, out topLeftEnter);
            float topRightEnter;
            fogPlane.Raycast(topRightRay, out topRightEnter);
            float bottomRightEnter;
            fogPlane.Raycast(bottomRightRay, out bottomRightEnter);
            float bottomLeftEnter;
            fogPlane.Raycast(bottomLeftRay, out bottomLeftEnter);

            return new Vector3[] { topLeftRay.GetPoint(topLeftEnter), topRightRay.GetPoint(topRightEnter), bottomRightRay.GetPoint(bottomRightEnter), bottomLeftRay.GetPoint(bottomLeftEnter) };
        }

        QuadTexcoords GetCameraFrustumTexcoords()
        {
            Vector3[] coords = GetFrustumFogPlaneIntersection();
            // The corners are passed in reverse order and GetTexCoords then swaps each pair, so
            // the bl entry comes from viewport (1,1), br from (0,1), tr from (0,0) and tl from
            // (1,0).
            return GetTexCoords(coords[3], coords[2], coords[1], coords[0]);
        }

        QuadTexcoords GetTexCoords(Vector3 bl, Vector3 br, Vector3 tr, Vector3 tl)
        {
            return new QuadTexcoords()
            {
                bl = FogOfWarManager.Instance.GetBufferCoordinate(br),
                br = FogOfWarManager.Instance.GetBufferCoordinate(bl),
                tr = FogOfWarManager.Instance.GetBufferCoordinate(tl),
                tl = FogOfWarManager.Instance.GetBufferCoordinate(tr)
            };
        }

        Vector2[] GetUVs(Vector3[] worldSpaceCoords)
        {
            // One buffer coordinate for each input point, in the same order, from the manager's
            // GetBufferCoordinate.
            Vector2[] uvs = new Vector2[worldSpaceCoords.Length];
            for (int i = 0; i < uvs.Length; i++)
            {
                uvs[i] = FogOfWarManager.Instance.GetBufferCoordinate(worldSpaceCoords[i]);
            }
            return uvs;
        }

        void OnDrawGizmos()
        {
            // cam is set only in Awake, so nothing is drawn until Awake has run.
            if (cam == null) return;
            Gizmos.color = Color.red;
            Vector3[] pts = GetFrustumFogPlaneIntersection();
            Gizmos.DrawSphere(pts[0], 0.025f);
            Gizmos.DrawSphere(pts[1], 0.025f);
            Gizmos.DrawSphere(pts[2], 0.025f);
            Gizmos.DrawSphere(pts[3], 0.025f);
            // The four lines join corners 0, 1, 2 and 3 and back to 0, outlining the visible area
            // on the fog plane.
            Gizmos.DrawLine(pts[0], pts[1]);
            Gizmos.DrawLine(pts[0], pts[3]);
            Gizmos.DrawLine(pts[1], pts[2]);
            Gizmos.DrawLine(pts[3], pts[2]);
        }
    }
}
