// Stand-in for Unity's UnityEngine.Matrix4x4 (a 4x4 transform matrix, column vectors as in Unity:
// p' = M * p, element mRC at row R and column C).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		/// <summary>
		/// This indexer is internal here, while Unity's [row, column] indexer is public.
		/// </summary>
		internal float this[int row, int column]
		{
			get
			{
				switch (row * 4 + column)
				{
					case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
					case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
					case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
					case 12: return m30; case 13: return m31; case 14: return m32; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (row * 4 + column)
				{
					case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
					case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
					case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
					case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		// Translation, then rotation, then scale: TRS(t, r, s) * p = t + r * (s * p).
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 x = q * new Vector3(s.x, 0f, 0f);
			Vector3 y = q * new Vector3(0f, s.y, 0f);
			Vector3 z = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = x.x; m.m01 = y.x; m.m02 = z.x; m.m03 = pos.x;
			m.m10 = x.y; m.m11 = y.y; m.m12 = z.y; m.m13 = pos.y;
			m.m20 = x.z; m.m21 = y.z; m.m22 = z.z; m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		/// <summary>
		/// Scale, Perspective and MultiplyPoint3x4 are internal here but public in Unity, so only
		/// this assembly can call them.
		/// </summary>
		internal static Matrix4x4 Scale(Vector3 v)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = v.x; m.m11 = v.y; m.m22 = v.z; m.m33 = 1f;
			return m;
		}

		// OpenGL-style projection, as Camera.projectionMatrix gives (view space looks down -z).
		internal static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = f / aspect;
			m.m11 = f;
			m.m22 = (zFar + zNear) / (zNear - zFar);
			m.m23 = 2f * zFar * zNear / (zNear - zFar);
			m.m32 = -1f;
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
			return r;
		}

		/// <summary>
		/// Mul takes the place of Unity's public operator * for a Matrix4x4 and a Vector4, which
		/// this struct does not define.
		/// </summary>
		internal static Vector4 Mul(Matrix4x4 m, Vector4 v)
		{
			return new Vector4(
				m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
				m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
				m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
				m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
		}

		// Transforms a point with the projective divide.
		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector4 r = Mul(this, new Vector4(p.x, p.y, p.z, 1f));
			float w = 1f / r.w;
			return new Vector3(r.x * w, r.y * w, r.z * w);
		}

		internal Vector3 MultiplyPoint3x4(Vector3 p)
		{
			Vector4 r = Mul(this, new Vector4(p.x, p.y, p.z, 1f));
			return new Vector3(r.x, r.y, r.z);
		}

		// The inverse by Gauss-Jordan elimination; zero when the matrix is singular, as in Unity.
		public Matrix4x4 inverse
		{
			get
			{
				double[,] a = new double[4, 8];
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 4; j++)
						a[i, j] = this[i, j];
					a[i, 4 + i] = 1.0;
				}
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int r = c + 1; r < 4; r++)
						if (Math.Abs(a[r, c]) > Math.Abs(a[p, c]))
							p = r;
					if (Math.Abs(a[p, c]) < 1e-12)
						return new Matrix4x4();
					for (int j = 0; j < 8; j++)
					{
						double t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t;
					}
					double d = a[c, c];
					for (int j = 0; j < 8; j++)
						a[c, j] /= d;
					for (int r = 0; r < 4; r++)
					{
						if (r == c)
							continue;
						double k = a[r, c];
						for (int j = 0; j < 8; j++)
							a[r, j] -= k * a[c, j];
					}
				}
				Matrix4x4 m = new Matrix4x4();
				for (int i = 0; i < 4; i++)
					for (int j = 0; j < 4; j++)
						m[i, j] = (float)a[i, 4 + j];
				return m;
			}
		}
	}
}
