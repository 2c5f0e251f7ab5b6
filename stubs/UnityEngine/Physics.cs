// Stand-in for the Unity engine: Physics and RaycastHit. No physics world here: Raycast hits nothing.
namespace UnityEngine {
public struct RaycastHit {
	public Transform transform { get; set; }
	public Vector2 textureCoord { get; set; }
}

public static class Physics {
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
		hitInfo = default;
		return false;
	}
}
}
