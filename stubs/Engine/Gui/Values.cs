// Stand-in for UnityEngine's Color, Rect, Mathf, Random and AnimationCurve (engine not available here): plain values.
using System;

namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color operator *(float d, Color c) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);
		public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		public static Color Lerp(Color x, Color y, float t) => (1 - Mathf.Clamp01(t)) * x + Mathf.Clamp01(t) * y;
		public static Color black => new Color(0, 0, 0, 1);
		public static Color blue => new Color(0, 0, 1, 1);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color cyan => new Color(0, 1, 1, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
	}

	public struct Rect
	{
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Rect r) : this(r.x, r.y, r.width, r.height) { }
		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }
		public float xMin { get => x; set { width += x - value; x = value; } }
		public float yMin { get => y; set { height += y - value; y = value; } }
		public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static float Round(float f) => (float)Math.Round(f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0, length);
		public static float PingPong(float t, float length) => length - Abs(Repeat(t, length * 2) - length);
	}

	public static class Random
	{
		static System.Random rnd = new System.Random();
		static int s;
		public static int seed { get => s; set { s = value; rnd = new System.Random(value); } }
		public static int Range(int min, int max) => max <= min ? min : rnd.Next(min, max);
		/// <summary>
		/// NextDouble never returns 1, so this value stays below 1.0, while Unity's Random.value
		/// can return 1.0.
		/// </summary>
		public static float value => (float)rnd.NextDouble();

		public static Quaternion rotation
		{
			get
			{
				double u = rnd.NextDouble(), a = 2 * Math.PI * rnd.NextDouble(), b = 2 * Math.PI * rnd.NextDouble();
				float p = (float)Math.Sqrt(1 - u), q = (float)Math.Sqrt(u);
				return new Quaternion(p * (float)Math.Sin(a), p * (float)Math.Cos(a), q * (float)Math.Sin(b), q * (float)Math.Cos(b));
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					var v = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1);
					if (Vector3.Dot(v, v) <= 1) return v;
				}
			}
		}
	}

	public class AnimationCurve
	{
		float t0, v0, t1, v1;
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve { t0 = timeStart, v0 = valueStart, t1 = timeEnd, v1 = valueEnd };
		public float Evaluate(float t) => t1 == t0 ? v0 : Mathf.Lerp(v0, v1, (t - t0) / (t1 - t0));
	}
}
