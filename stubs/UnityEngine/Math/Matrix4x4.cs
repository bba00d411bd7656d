// Stand-in for UnityEngine.Matrix4x4 (engine maths).
using System;

namespace UnityEngine
{
	// Field mRC is row R, column C; columns are basis vectors and m03, m13, m23 the translation.
	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		// Column-major: index r + 4c.
		float[] ToArray() => new[] { m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33 };

		static Matrix4x4 FromArray(float[] a) => new Matrix4x4
		{
			m00 = a[0], m10 = a[1], m20 = a[2], m30 = a[3],
			m01 = a[4], m11 = a[5], m21 = a[6], m31 = a[7],
			m02 = a[8], m12 = a[9], m22 = a[10], m32 = a[11],
			m03 = a[12], m13 = a[13], m23 = a[14], m33 = a[15],
		};

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 right = q * new Vector3(s.x, 0f, 0f), up = q * new Vector3(0f, s.y, 0f), fwd = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4
			{
				m00 = right.x, m10 = right.y, m20 = right.z,
				m01 = up.x, m11 = up.y, m21 = up.z,
				m02 = fwd.x, m12 = fwd.y, m22 = fwd.z,
				m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f,
			};
		}

		// Projection as the GL convention: view space looks down -Z, clip z runs -1 (near) to 1 (far).
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / MathF.Tan(fov * Mathf.Deg2Rad * 0.5f);
			return new Matrix4x4
			{
				m00 = f / aspect, m11 = f,
				m22 = -(zFar + zNear) / (zFar - zNear), m23 = -2f * zFar * zNear / (zFar - zNear),
				m32 = -1f,
			};
		}

		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar) => new Matrix4x4
		{
			m00 = 2f / (right - left), m03 = -(right + left) / (right - left),
			m11 = 2f / (top - bottom), m13 = -(top + bottom) / (top - bottom),
			m22 = -2f / (zFar - zNear), m23 = -(zFar + zNear) / (zFar - zNear),
			m33 = 1f,
		};

		// Gauss-Jordan with partial pivoting; a singular matrix gives all zeros.
		public Matrix4x4 inverse
		{
			get
			{
				float[] src = ToArray();
				float[,] m = new float[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++)
						m[r, c] = src[r + c * 4];
					m[r, 4 + r] = 1f;
				}
				for (int c = 0; c < 4; c++)
				{
					int pivot = c;
					for (int r = c + 1; r < 4; r++)
						if (MathF.Abs(m[r, c]) > MathF.Abs(m[pivot, c]))
							pivot = r;
					if (MathF.Abs(m[pivot, c]) < 1e-12f)
						return new Matrix4x4();
					for (int k = 0; k < 8; k++)
						(m[c, k], m[pivot, k]) = (m[pivot, k], m[c, k]);
					float p = m[c, c];
					for (int k = 0; k < 8; k++)
						m[c, k] /= p;
					for (int r = 0; r < 4; r++)
					{
						if (r == c || m[r, c] == 0f)
							continue;
						float f = m[r, c];
						for (int k = 0; k < 8; k++)
							m[r, k] -= f * m[c, k];
					}
				}
				float[] a = new float[16];
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						a[r + c * 4] = m[r, 4 + c];
				return FromArray(a);
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			float[] x = a.ToArray(), y = b.ToArray(), p = new float[16];
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					for (int k = 0; k < 4; k++)
						p[r + c * 4] += x[r + k * 4] * y[k + c * 4];
			return FromArray(p);
		}

		// Affine transform: rotation/scale then translation, no divide.
		public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(m03, m13, m23);

		public Vector3 MultiplyVector(Vector3 v) => new Vector3(
			m00 * v.x + m01 * v.y + m02 * v.z,
			m10 * v.x + m11 * v.y + m12 * v.z,
			m20 * v.x + m21 * v.y + m22 * v.z);
	}
}
