// Stand-in for UnityEngine's Vector2, Vector3, Quaternion and Matrix4x4 (engine not available here): plain float math.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public float magnitude => (float)Math.Sqrt(Dot(this, this));
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1 / m) : zero; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		internal float this[int i] => i == 0 ? x : i == 1 ? y : z;
		/// <summary>
		/// Dot, Cross, Scale and the indexer are internal here, while Unity makes them public, so
		/// game code cannot call them.
		/// </summary>
		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}

	public struct Quaternion
	{
		/// <summary>
		/// The components and the constructor are internal here, though Unity makes both public.
		/// </summary>
		internal float x, y, z, w;
		internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		internal Quaternion Inverse => new Quaternion(-x, -y, -z, w);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			var t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		static Quaternion Axis(float deg, float ax, float ay, float az)
		{
			double h = deg * Math.PI / 360;
			float s = (float)Math.Sin(h);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
		}

		public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public Vector3 eulerAngles
		{
			get
			{
				double m10 = 2.0 * x * y + 2.0 * w * z, m11 = 1 - 2.0 * x * x - 2.0 * z * z, cx = Math.Sqrt(m10 * m10 + m11 * m11);
				double ax = Math.Atan2(2.0 * w * x - 2.0 * y * z, cx), ay, az = 0;
				if (cx > 1e-4)
				{
					ay = Math.Atan2(2.0 * x * z + 2.0 * w * y, 1 - 2.0 * x * x - 2.0 * y * y);
					az = Math.Atan2(m10, m11);
				}
				else
					ay = Math.Atan2(2.0 * w * y - 2.0 * x * z, 1 - 2.0 * y * y - 2.0 * z * z);
				return new Vector3(Deg(ax), Deg(ay), Deg(az));
			}
			set => this = Euler(value);
		}

		static float Deg(double r)
		{
			float d = (float)((r * 180 / Math.PI % 360 + 360) % 360);
			return d >= 359.9999f ? 0 : d;
		}
	}

	public struct Matrix4x4
	{
		internal System.Numerics.Matrix4x4 m;
		internal static Matrix4x4 identity => new Matrix4x4 { m = System.Numerics.Matrix4x4.Identity };

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4
		{
			m = System.Numerics.Matrix4x4.CreateScale(s.x, s.y, s.z)
				* System.Numerics.Matrix4x4.CreateFromQuaternion(new System.Numerics.Quaternion(q.x, q.y, q.z, q.w))
				* System.Numerics.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z)
		};

		// Unity's a * b: b applies first.
		internal static Matrix4x4 Mul(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4 { m = b.m * a.m };
		internal Matrix4x4 inverse => System.Numerics.Matrix4x4.Invert(m, out var i) ? new Matrix4x4 { m = i } : identity;

		internal Vector3 MultiplyPoint3x4(Vector3 p)
		{
			var v = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(p.x, p.y, p.z), m);
			return new Vector3(v.X, v.Y, v.Z);
		}
	}
}
