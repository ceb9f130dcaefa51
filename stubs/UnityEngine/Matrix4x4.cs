// Stand-in for UnityEngine.Matrix4x4 (column-major indexing, as Unity's).
using System;
namespace UnityEngine
{
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
		public Matrix4x4(Vector4 c0, Vector4 c1, Vector4 c2, Vector4 c3) : this() { SetColumn(0, c0); SetColumn(1, c1); SetColumn(2, c2); SetColumn(3, c3); }
		public float this[int row, int column] { get => this[row + column * 4]; set => this[row + column * 4] = value; }
		public float this[int i]
		{
			get => i switch { 0 => m00, 1 => m10, 2 => m20, 3 => m30, 4 => m01, 5 => m11, 6 => m21, 7 => m31, 8 => m02, 9 => m12, 10 => m22, 11 => m32, 12 => m03, 13 => m13, 14 => m23, 15 => m33, _ => throw new IndexOutOfRangeException() };
			set
			{
				switch (i)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException();
				}
			}
		}
		public static Matrix4x4 zero => new Matrix4x4();
		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
		public Vector4 GetColumn(int c) => new Vector4(this[0, c], this[1, c], this[2, c], this[3, c]);
		public Vector4 GetRow(int r) => new Vector4(this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
		public void SetColumn(int c, Vector4 v) { this[0, c] = v.x; this[1, c] = v.y; this[2, c] = v.z; this[3, c] = v.w; }
		public void SetRow(int r, Vector4 v) { this[r, 0] = v.x; this[r, 1] = v.y; this[r, 2] = v.z; this[r, 3] = v.w; }
		public static Matrix4x4 Translate(Vector3 v) { var m = identity; m.m03 = v.x; m.m13 = v.y; m.m23 = v.z; return m; }
		public static Matrix4x4 Scale(Vector3 v) => new Matrix4x4 { m00 = v.x, m11 = v.y, m22 = v.z, m33 = 1 };
		public static Matrix4x4 Rotate(Quaternion q) => new Matrix4x4(q * Vector3.right, q * Vector3.up, q * Vector3.forward, new Vector4(0, 0, 0, 1));
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => Translate(pos) * Rotate(q) * Scale(s);
		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }
		public Matrix4x4 transpose { get { var m = new Matrix4x4(); for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) m[r, c] = this[c, r]; return m; } }
		public bool isIdentity => this == identity;
		public Matrix4x4 inverse
		{
			get
			{
				// Gauss-Jordan elimination with partial pivoting.
				var a = new double[4, 8];
				for (int r = 0; r < 4; r++) { for (int c = 0; c < 4; c++) a[r, c] = this[r, c]; a[r, r + 4] = 1; }
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
					if (Math.Abs(a[p, c]) < 1e-12) return zero;
					for (int k = 0; k < 8; k++) { double t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
					double d = a[c, c];
					for (int k = 0; k < 8; k++) a[c, k] /= d;
					for (int r = 0; r < 4; r++) if (r != c) { double f = a[r, c]; for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k]; }
				}
				var m = new Matrix4x4();
				for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) m[r, c] = (float)a[r, c + 4];
				return m;
			}
		}
		public static Matrix4x4 Inverse(Matrix4x4 m) => m.inverse;
		public static Matrix4x4 Ortho(float l, float r, float b, float t, float n, float f) => new Matrix4x4
		{
			m00 = 2f / (r - l), m11 = 2f / (t - b), m22 = -2f / (f - n), m03 = -(r + l) / (r - l), m13 = -(t + b) / (t - b), m23 = -(f + n) / (f - n), m33 = 1f
		};
		public static Matrix4x4 Perspective(float fov, float aspect, float n, float f)
		{
			float c = 1f / Mathf.Tan(fov * Mathf.Deg2Rad / 2f);
			return new Matrix4x4 { m00 = c / aspect, m11 = c, m22 = -(f + n) / (f - n), m23 = -2f * f * n / (f - n), m32 = -1f };
		}
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var m = new Matrix4x4();
			for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
			return m;
		}
		public static Vector4 operator *(Matrix4x4 m, Vector4 v) => new Vector4(
			m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w, m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
			m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w, m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
		public Vector3 MultiplyPoint(Vector3 p) { var v = this * new Vector4(p.x, p.y, p.z, 1f); return new Vector3(v.x, v.y, v.z) / v.w; }
		public Vector3 MultiplyPoint3x4(Vector3 p) { var v = this * new Vector4(p.x, p.y, p.z, 1f); return new Vector3(v.x, v.y, v.z); }
		public Vector3 MultiplyVector(Vector3 p) { var v = this * new Vector4(p.x, p.y, p.z, 0f); return new Vector3(v.x, v.y, v.z); }
		/// <summary>
		/// Equality here compares all sixteen floats exactly, so isIdentity also needs exact
		/// values; Unity's == compares the columns with Vector4's tolerance, which counts tiny
		/// rounding differences as equal.
		/// </summary>
		public static bool operator ==(Matrix4x4 a, Matrix4x4 b) => a.Equals(b);
		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) => !a.Equals(b);
		public bool Equals(Matrix4x4 o) { for (int i = 0; i < 16; i++) if (this[i] != o[i]) return false; return true; }
		public override bool Equals(object o) => o is Matrix4x4 m && Equals(m);
		public override int GetHashCode() => GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
		public override string ToString() { var s = ""; for (int r = 0; r < 4; r++) s += string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", this[r, 0], this[r, 1], this[r, 2], this[r, 3]); return s; }
	}
}
