// Stand-in for UnityEngine's Ray, Plane, Physics, Collider, LayerMask, Camera and Screen (engine not available here): plain geometry over box colliders and an orthographic camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 dir;
		internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 origin { get; set; }
		public Vector3 direction { get => dir; set => dir = value.normalized; }
	}

	public struct Plane
	{
		Vector3 normal;
		float distance;
		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

		public bool Raycast(Ray ray, out float enter)
		{
			float vd = Vector3.Dot(ray.direction, normal);
			enter = Math.Abs(vd) < 1e-6f ? 0 : (-Vector3.Dot(ray.origin, normal) - distance) / vd;
			return enter > 0;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };

		public static int NameToLayer(string name)
		{
			// An unknown name gets a new layer number here (the first one gets 1 + 7 = 8), unlike
			// Unity, which returns -1 for an undefined layer.
			if (!layers.TryGetValue(name, out int l)) layers[name] = l = layers.Count + 7;
			return l;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, ~(1 << 2));

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = default;
			float best = maxDistance;
			foreach (var go in EngineHost.AllObjects)
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					foreach (var c in go.GetComponents<Collider>())
						if (c.enabled && c.Hit(ray, out float t) && t <= best) { best = t; hit.collider = c; }
			return hit.collider is not null;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 size = Vector3.one;

		internal bool Hit(Ray ray, out float t)
		{
			var s = size;
			for (var p = transform; p != null; p = p.parent) s = Vector3.Scale(s, p.localScale);
			var inv = transform.rotation.Inverse;
			Vector3 o = inv * (ray.origin - transform.position), d = inv * ray.direction;
			float lo = float.NegativeInfinity, hi = float.PositiveInfinity;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				float h = Math.Abs(s[i]) / 2;
				if (Math.Abs(d[i]) < 1e-7f)
				{
					if (Math.Abs(o[i]) > h) return false;
					continue;
				}
				float a = (-h - o[i]) / d[i], b = (h - o[i]) / d[i];
				lo = Math.Max(lo, Math.Min(a, b));
				hi = Math.Min(hi, Math.Max(a, b));
			}
			t = lo;
			return lo >= 0 && lo <= hi;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 10;

		static IEnumerable<Camera> Enabled() =>
			EngineHost.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled);

		/// <summary>
		/// With no enabled camera tagged MainCamera, this falls back to the first enabled camera,
		/// unlike Unity, which gives null.
		/// </summary>
		public static Camera main => Enabled().FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? Enabled().FirstOrDefault();
		public static Camera[] allCameras => Enabled().ToArray();

		float Unit => 2 * orthographicSize / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p) =>
			transform.position + transform.rotation * new Vector3((p.x - Screen.width / 2f) * Unit, (p.y - Screen.height / 2f) * Unit, p.z);

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var l = transform.rotation.Inverse * (w - transform.position);
			return new Vector3(l.x / Unit + Screen.width / 2f, l.y / Unit + Screen.height / 2f, l.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			var s = WorldToScreenPoint(w);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.rotation * new Vector3(0, 0, 1));
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 768;
		public static int sleepTimeout { get; set; }
		/// <summary>
		/// The new size applies at once here and fullscreen is ignored, while Unity applies a
		/// resolution change only at the end of the frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}
}
