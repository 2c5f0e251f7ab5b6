// Stand-in for the Unity engine: Vector2, a 2D vector (y up).
namespace UnityEngine {
public struct Vector2 {
	public float x, y;

	public Vector2(float x, float y) { this.x = x; this.y = y; }

	public static Vector2 zero => new Vector2(0f, 0f);
	public static Vector2 one => new Vector2(1f, 1f);
}
}
