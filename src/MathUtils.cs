using UnityEngine;

public class MathUtils
{
	/// <summary>
	/// Returns the point where the ray meets the plane, or Vector3.zero if it misses.
	/// </summary>
	public static Vector3 PlaneHitPoint(Plane plane, Ray ray)	
	{
		float dist;
		if (plane.Raycast(ray, out dist))
		{
			return ray.origin + ray.direction.normalized*dist;
		}
		return Vector3.zero;
	}
}
