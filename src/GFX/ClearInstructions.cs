/*
 * Serializable value type carrying the four arguments of Unity's GL.Clear, plus presets for common
 * cases; Invoke applies one to the render target currently in use. Plain public fields let Unity
 * store it in components shown in the inspector. Each preset getter builds a new struct, so
 * changing a returned copy never alters the preset.
 */
using UnityEngine;

namespace RENNOTIA.GFX
{
    /// <summary>
    /// A more flexible OnOnlyColor, OnlyDepth enum with error handling and convenience methods.
    /// </summary>
    [System.Serializable]
    public struct ClearInstructions
    {
        /// <summary>
        /// Should the depth buffer be cleared?
        /// </summary>
        public bool clearDepth;
        /// <summary>
        /// Should the color buffer be cleared?
        /// </summary>
        public bool clearColor;
        /// <summary>
        /// The color the color buffer will be cleared to.
        /// </summary>
        public Color backgroundColor;
        /// <summary>
        /// The value the depth buffer will be cleared to.
        /// </summary>
        public float depth;

        /// <summary>
        /// depth defaults to 1, which is how the color presets clear depth to 1 without passing it;
        /// OnlyDepth0 is the only preset that overrides it.
        /// </summary>
        public ClearInstructions(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1)
        {
            this.clearDepth = clearDepth;
            this.clearColor = clearColor;
            this.backgroundColor = backgroundColor;
            this.depth = depth;
        }

        #region Static Attributes
        /// <summary>
        /// Do not Clear the Background.  Equal to ClearFlags.Nothing for a camera.
        /// </summary>
        public static ClearInstructions DontClear { get { return new ClearInstructions(false, false, Color.clear); } }
        /// <summary>
        /// Clear the color and depth buffers, setting the depth to 1 and the background color to Black. Equal to ClearFlags.SolidColor w/ Color Black for a camera.
        /// </summary>
        public static ClearInstructions ToBlack { get { return new ClearInstructions(true, true, Color.black); } }
        /// <summary>
        /// Clear the color and depth buffers, setting the depth to 1 and the background color to White.
        /// </summary>
        public static ClearInstructions ToWhite { get { return new ClearInstructions(true, true, Color.white); } }
        /// <summary>
        /// Only clear the depth buffer, setting the depth to 0.
        /// </summary>
        public static ClearInstructions OnlyDepth0 { get { return new ClearInstructions(true, false, Color.clear, 0f); } }
        /// <summary>
        /// Only clear the depth buffer, setting the depth to 1.
        /// </summary>
        public static ClearInstructions OnlyDepth1 { get { return new ClearInstructions(true, false, Color.clear, 1f); } }
        #endregion

        /// <summary>
        /// Executes a Clear on the current active RenderTexture.
        /// </summary>
        public static void Invoke(ClearInstructions instructions)
        {
            // Clears the active RenderTexture, or the screen when none is active. The color is
            // used only when clearColor is true and depth only when clearDepth is true, so
            // DontClear changes nothing.
            GL.Clear(instructions.clearDepth, instructions.clearColor, instructions.backgroundColor, instructions.depth);
        }
    }
}
