// Receiver of a PolyCollider's contacts: the other collider, or null for a tap.
public interface IPolyCollider
{
	void CollisionEvent(PolyCollider pc);
}
