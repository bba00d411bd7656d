// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Sprite, Graphics and GL: textures keep their size and settings; blits and GL calls draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// Nothing reads pixels back and nothing is drawn, so setting them keeps nothing.
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }

		// Takes the size from a PNG's header (no decoding).
		public bool LoadImage(byte[] data)
		{
			byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A };
			// Only PNG data loads here, and anything else returns false; Unity's LoadImage also
			// decodes JPG data.
			if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(png))
				return false;
			width = BigEndian(data, 16);
			height = BigEndian(data, 20);
			return true;
		}

		static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> _free = new List<RenderTexture>();

		public int depth;
		public bool generateMips = true;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public static RenderTexture active { get; set; }

		public void Release() { }

		public static RenderTexture GetTemporary(int width, int height, int depth = 0)
		{
			RenderTexture rt = _free.Find(t => t.width == width && t.height == height && t.depth == depth && !t.destroyed);
			if (rt == null)
				return new RenderTexture(width, height, depth);
			_free.Remove(rt);
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !_free.Contains(temp))
				_free.Add(temp);
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		Sprite() { }

		/// <summary>
		/// The pivot argument is dropped here; Unity keeps it on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class GL
	{
		public const int QUADS = 7;

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadProjectionMatrix(Matrix4x4 mat) { }
		public static void Begin(int mode) { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex(Vector3 v) { }
		public static void End() { }
	}
}
