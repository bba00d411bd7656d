// Stand-in for UnityEngine.ColorUtility (engine maths): colour to hex text.
namespace UnityEngine
{
	public static class ColorUtility
	{
		// "RRGGBBAA" in upper-case hex, each channel clamped to 0..1 and rounded to 0..255.
		public static string ToHtmlStringRGBA(Color c) => Byte(c.r) + Byte(c.g) + Byte(c.b) + Byte(c.a);

		static string Byte(float f) => ((int)System.MathF.Round(Mathf.Clamp01(f) * 255f)).ToString("X2");
	}
}
