/*
 * Keeps a single scene-wide fog-of-war mask. Initialize pads the level bounds, sizes two render
 * textures from them and creates two orthographic top-down cameras that draw only the FogOfWar
 * layer into those textures. The cache buffer is never colour-cleared, so whatever markers draw
 * there accumulates, while the live buffer is cleared to black each frame and holds only current
 * coverage. Markers are instantiated from a prefab and tracked in a list through RequestMarker and
 * RemoveMarker. GetBufferCoordinate maps world positions into the normalized space of the same
 * padded bounds, so Initialize must run before it, the cameras or Quad are used.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Environment;
using System.Collections.Generic;
using RENNOTIA.GFX;
using System;

namespace RENNOTIA.Nullpoint.Managers {
    public class FogOfWarManager : MonoBehaviour {
        #region Singleton
        private static FogOfWarManager instance;
        /// <summary>
        /// Reading this before Awake, or after the instance is gone, logs a warning and returns
        /// null. The private setter throws if an instance is already registered.
        /// </summary>
        public static FogOfWarManager Instance {
            get {
                if (instance == null) {
                    Debug.LogWarning("Could not locate FogOfWarManager.");
                }
                return instance;
            }

            private set {
                if (instance != null) {
                    throw new Exception("Singleton Error.");
                }
                instance = value;
            }
        }
        #endregion

        [Tooltip("How many pixels-per-meter the FOW Mask RenderTexture allocates")]
        public float texelDensity = 1f;
        public GameObject markerPrefab;
        /// <summary>
        /// Y position of the horizontal plane built in Initialize and rebuilt in Update.
        /// </summary>
        public float fogPlaneHeight;

        /// <summary>
        /// World units added to the extents on every axis, so each dimension grows by twice this
        /// value and the cameras see past the level edges.
        /// </summary>
        public float padding = 20f;

        [SerializeField]
        private RenderTexture maskTex;

        [SerializeField]
        private RenderTexture liveMaskTex;

        // list of fow markers
        private List<FogOfWarAgentMarker> markers = new List<FogOfWarAgentMarker>(5);

        private Bounds bounds;
        public Plane plane { get; private set; }

        public RenderTexture Buffer { get { return maskTex; } }

        public RenderTexture LiveBuffer { get { return liveMaskTex; } }

        public Camera fowCamera;
        public Camera fowLiveCamera;

        public Renderer debugQuad;

        public float radius;

        #region Debug Elements
        public Transform pointTester;

        #endregion Debug Elements

        Vector2 extends2D;
        Vector2 center2D;
        [NonSerialized]
        private Quad quad;

        public Quad Quad {
            get {
                return quad;
            }
        }

        /// <summary>
        /// A second manager in the scene throws here instead of replacing the first. The debug quad
        /// stays hidden until Initialize has a texture to show on it.
        /// </summary>
        void Awake() {
            if (instance == null) {
                Instance = this;
            }
            else {
                throw new Exception("Singleton Error");
            }
            if (debugQuad != null) {
                debugQuad.gameObject.SetActive(false);

            }            
        }

        /// <summary>
        /// Intialize the FOW Manager - Allocate the masking buffer and create the fow image capture camera
        /// </summary>
        /// <param name="sceneBounds"></param>
        public void Initialize(Bounds sceneBounds) {
            bounds = sceneBounds;
            // Padding widens all three axes: extents (40, 5, 25) with padding 20 become (60, 25,
            // 45). Every later size, position and coordinate uses these padded bounds.
            bounds.extents += Vector3.one * padding;

            extends2D = new Vector2(bounds.extents.x, bounds.extents.z);
            center2D = new Vector2(bounds.center.x, bounds.center.z);

            plane = new Plane(Vector3.up, Vector3.up * fogPlaneHeight);

            // create quad from the scene bounds to a send to the GPU for dynamically placeable effects
            // like pillars, cannons and other spawing objects that drop into the level at runtime
            quad = new Quad(bounds);

            // scale the resolution relative to the size of the buffer and allocate
            int t_dimension_x = 2 * Mathf.CeilToInt(bounds.extents.x * texelDensity);
            int t_dimension_z = 2 * Mathf.CeilToInt(bounds.extents.z * texelDensity);
            maskTex = new RenderTexture(t_dimension_x, t_dimension_z, 0);
            maskTex.name = "FOW Cache Mask Buffer";
            maskTex.generateMips = false;
            maskTex.filterMode = FilterMode.Bilinear;
            maskTex.wrapMode = TextureWrapMode.Clamp;

            GameObject t_go = new GameObject("FOW Cache Camera");
            // Placed at the top face of the padded bounds and pointed straight down, so the whole
            // volume lies in front of the camera.
            t_go.transform.position = bounds.center + Vector3.up * bounds.extents.y;
            fowCamera = t_go.AddComponent<Camera>();
            fowCamera.orthographic = true;
            fowCamera.targetTexture = maskTex;
            // Orthographic size is half the view height, mapped here to the z extent. Setting
            // aspect to the x span over the z span makes the view width equal the x span, so the
            // image covers exactly the padded XZ rectangle at the texture's pixel ratio.
            fowCamera.orthographicSize = bounds.extents.z;
            fowCamera.transform.forward = -Vector3.up;
            fowCamera.aspect = (2f * bounds.extents.x) / (2f * bounds.extents.z);
            fowCamera.cullingMask = Layer.GetMask(Layer.FogOfWar);
            // Clearing only depth leaves earlier colour in maskTex, so every area a marker has
            // ever drawn stays revealed in this buffer.
            fowCamera.clearFlags = CameraClearFlags.Depth;
            fowCamera.backgroundColor = Color.black;
            // Rendering two below the main camera's depth makes the mask ready before the main
            // camera draws in the same frame. Camera.main must exist when Initialize runs.
            fowCamera.depth = Camera.main.depth - 2f;

            // allocate the live texture buffer
            liveMaskTex = new RenderTexture(maskTex.width, maskTex.height, 0);
            liveMaskTex.name = "FOW Live Mask Buffer";
            liveMaskTex.generateMips = false;
            liveMaskTex.filterMode = FilterMode.Bilinear;
            liveMaskTex.wrapMode = TextureWrapMode.Clamp;

            // Create Live Texture Camera
            t_go = new GameObject("FOW Live Camera");
            t_go.transform.position = bounds.center + Vector3.up * bounds.extents.y;
            fowLiveCamera = t_go.AddComponent<Camera>();
            fowLiveCamera.orthographic = true;
            fowLiveCamera.targetTexture = liveMaskTex;
            fowLiveCamera.orthographicSize = bounds.extents.z;
            fowLiveCamera.transform.forward = -Vector3.up;
            fowLiveCamera.aspect = (2f * bounds.extents.x) / (2f * bounds.extents.z);
            fowLiveCamera.cullingMask = Layer.GetMask(Layer.FogOfWar);
            // Cleared to black every frame, so this buffer shows only what markers cover right
            // now.
            fowLiveCamera.clearFlags = CameraClearFlags.SolidColor;
            fowLiveCamera.backgroundColor = Color.black;
            fowLiveCamera.depth = Camera.main.depth - 2f;

            if (debugQuad != null) {
                // Reading material gives this renderer its own material instance, which then
                // becomes its shared material. Setting the mask texture therefore leaves other
                // renderers using the original material untouched.
                debugQuad.sharedMaterial = debugQuad.material;
                debugQuad.sharedMaterial.SetTexture("_MainTex", maskTex);
                // setup the debugging quad
                debugQuad.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
                // Rotated flat and scaled to the padded span, so each texel lines up with the
                // world area it covers.
                debugQuad.transform.position = new Vector3(bounds.center.x, 0f, bounds.center.z);
                debugQuad.transform.localScale = new Vector3(bounds.extents.x * 2f, bounds.extents.z * 2f, 1f);
                debugQuad.gameObject.layer = Layer.IgnoreRaycast;
                debugQuad.gameObject.SetActive(true);
            }           
        }

        /// <summary>
        /// The prefab must carry a FogOfWarAgentMarker, otherwise assigning target throws. The
        /// marker stays in the list until RemoveMarker is called.
        /// </summary>
        public FogOfWarAgentMarker RequestMarker(Transform markerTarget) {
            GameObject t_go = Instantiate(this.markerPrefab);
            FogOfWarAgentMarker t_marker = t_go.GetComponent<FogOfWarAgentMarker>();
            t_marker.target = markerTarget;
            markers.Add(t_marker);

            return t_marker;
        }

        /// <summary>
        /// Only drops the marker from the list and leaves its GameObject alive. Removing a marker
        /// that is not listed does nothing.
        /// </summary>
        public void RemoveMarker(FogOfWarAgentMarker marker) {
            markers.Remove(marker);
        }

        /// <summary>
        /// Returns the position's fraction across the padded bounds on x and z: 0 at the minimum
        /// corner, 1 at the maximum, and outside that range beyond the padding. With center (0, 0)
        /// and extents (30, 30), x = 15 gives (15 + 30) / 60 = 0.75. Before Initialize the extents
        /// are zero and the division yields infinity or NaN.
        /// </summary>
        public Vector2 GetBufferCoordinate(Vector3 worldCoord) {
            Vector2 t_absolute_2d = new Vector2(worldCoord.x, worldCoord.z);
            // Find Absolute Distance from Center
            Vector2 t_offset_2d = t_absolute_2d - center2D;
            Vector2 t_b_pivot = center2D - extends2D;
            Vector2 t_t_pivot = center2D + extends2D;
            Vector2 t_scale = t_t_pivot - t_b_pivot;
            Vector2 t_offset_scale = t_absolute_2d - t_b_pivot;
            
            return new Vector2(t_offset_scale.x/t_scale.x,  t_offset_scale.y / t_scale.y );
        }

        /// <summary>
        /// Rebuilt every frame rather than only in Initialize, so the plane follows fogPlaneHeight
        /// changes made while playing.
        /// </summary>
        private void Update() {
            plane = new Plane(Vector3.up, Vector3.up * fogPlaneHeight);
        }

        private void OnDrawGizmos() {
            if (fowCamera == null) {
                return;
            }

            Gizmos.color = Color.yellow;
            // The wire box shows the camera's view footprint, 2 * aspect * size wide and 2 * size
            // deep.
            Gizmos.DrawWireCube(fowCamera.transform.position, new Vector3(2f * fowCamera.aspect * fowCamera.orthographicSize, 0, 2f * fowCamera.orthographicSize));

            Vector3 t_tl = bounds.center - bounds.extents;
            Vector3 t_br = bounds.center + bounds.extents;

            // Corners are flattened to y = 0 so they sit on the ground rather than at the top and
            // bottom of the padded bounds.
            t_tl.y = t_br.y = 0;

            Gizmos.DrawSphere(t_tl, 1);
            Gizmos.DrawSphere(t_br, 1);

            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(Quad.position.bl, Quad.position.br);
            Gizmos.DrawLine(Quad.position.br, Quad.position.tr);
            Gizmos.DrawLine(Quad.position.tr, Quad.position.tl);
            Gizmos.DrawLine(Quad.position.tl, Quad.position.bl);

            if (pointTester != null) {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(pointTester.position, 1);
                Gizmos.DrawLine(pointTester.position, t_tl);
                Gizmos.DrawLine(pointTester.position, t_br);

                Vector2 t_screenCoords = GetBufferCoordinate(pointTester.position);
            }

        }

    }
}
