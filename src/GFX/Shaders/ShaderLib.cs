/*
 * Central names for the image-effect shaders, shader tags and shader properties. Every Shader
 * getter calls Shader.Find on each read and returns null when the shader is not found, and every
 * ID getter calls Shader.PropertyToID on each read, which gives the same int for a name throughout
 * a run.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Shaders
{
    /// <summary>
    /// Shader Library with Shader properties and instances.
    /// </summary>
	public static class ShaderLib
	{
		#region Shaders
		/// <summary>
		/// Nested static classes group call sites as ShaderLib.ImageFX.BlitCopy and the like.
		/// </summary>
		public static class ImageFX
		{
			public static Shader BlitLerpMask { get { return Shader.Find ("Hidden/RENNOTIA/ImageFX/BlitLerpMask"); } }
			public static Shader BlitCopy { get { return Shader.Find ("Hidden/RENNOTIA/ImageFX/BlitCopy"); } }
			/// <summary>
			/// Alpha blending.
			/// </summary>
			/// <value>The blit blend.</value>
			public static Shader BlitBlend { get { return Shader.Find ("Hidden/RENNOTIA/ImageFX/BlitBlend"); } }
            public static Shader BlitAdd { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitAdd"); } }
            public static Shader BlitAddSmooth { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitAddSmooth"); } }
            public static Shader BlitMultiply { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitMultiply"); } }
            public static Shader BlitMultiplyDouble { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitMultiplyDouble"); } }
        }
		#endregion

		#region Tags
		/// <summary>
		/// const strings, so they can serve as switch cases and attribute arguments, unlike the
		/// static fields below.
		/// </summary>
		public static class Tags
		{
			public const string FX_HELPER = "FXType";
			public const string FX_REFLECTION = "Reflection";
		}
		#endregion

		#region Variables
		/// <summary>
		/// Shader ShaderProperty name and int IDs.
		/// </summary>
		public static class Variables
		{
			#region Names
			public const string UP_MAINTEX = "_MainTex";
			public const string UP_REFLECTIONTEX = "_ReflectionTex";
            public const string CG_RENDERTEX = "__RenderTex";
			public const string CG_GLOBAL_REFLECTIONTEX = "_GlobalReflectionTex";
			/// <summary>
			/// Static fields rather than constants, so any code can reassign them at runtime.
			/// </summary>
			public static string CP_ROTATIONMATRIX = "_RotationMatrix";
			public static string CP_CENTERRADIUS = "_CenterRadius";
			public static string CP_ANGLE = "_Angle";
			#endregion

			#region IDs
			/// <summary>
			/// Each ID is derived from its name constant, so renaming a property means changing
			/// only the string.
			/// </summary>
			public static int ID_MAINTEX { get { return Shader.PropertyToID(UP_MAINTEX); } }
            public static int ID_REFLECTIONTEX { get { return Shader.PropertyToID(UP_REFLECTIONTEX); } }
            public static int ID_RENDERTEX { get { return Shader.PropertyToID(CG_RENDERTEX); } }
            public static int ID_GLOBAL_REFLECTIONTEX { get { return Shader.PropertyToID(CG_GLOBAL_REFLECTIONTEX); } }
            #endregion
        }
		#endregion
	}
}
