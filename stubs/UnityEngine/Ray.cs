// Stand-in for the Unity engine: Ray and Plane, the geometry the aiming and screen bounds use.
namespace UnityEngine {
public struct Ray {
	Vector3 dir;

	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

	public Vector3 origin { get; set; }
	public Vector3 direction { get => dir; set => dir = value.normalized; }
	public Vector3 GetPoint(float distance) => origin + dir * distance;
}

// The points p with Dot(normal, p) + distance == 0.
public struct Plane {
	public Vector3 normal { get; set; }
	public float distance { get; set; }

	public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
	public Plane(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a) { }

	public void Set3Points(Vector3 a, Vector3 b, Vector3 c) { this = new Plane(a, b, c); }

	public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(normal, p) + distance;

	// enter: the distance along the ray to the plane (negative behind the origin, 0 when parallel);
	// true only when the ray meets the plane in front of its origin.
	public bool Raycast(Ray ray, out float enter) {
		float dn = Vector3.Dot(ray.direction, normal);
		if (Mathf.Approximately(dn, 0f)) { enter = 0f; return false; }
		enter = -GetDistanceToPoint(ray.origin) / dn;
		return enter > 0f;
	}
}
}
