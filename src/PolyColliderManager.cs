/*
 * Each LateUpdate, skipped while time is paused, sorts the live sphere colliders from
 * PolyCollider.all into lists by layer. It tests every pair in the meets table by centre distance
 * against the sum of radii and tells both sides. A fresh press is then projected through the ortho
 * camera onto the ship plane and delivered as a null contact to the two touch layers. RayCastHit
 * answers ray queries straight from the shared list.
 */
using UnityEngine;
using System.Collections.Generic;

// Tests the enabled sphere colliders against each other every frame and delivers taps.
public class PolyColliderManager : MonoBehaviour
{
	// layers that meet; both sides hear of the other once a frame while they overlap
	static readonly COLLISIONLAYER[,] meets = {
		{ COLLISIONLAYER.PLAYER, COLLISIONLAYER.ENEMY },
		{ COLLISIONLAYER.PLAYER, COLLISIONLAYER.ENEMYSHOT },
		{ COLLISIONLAYER.PLAYER, COLLISIONLAYER.PICKUP },
		{ COLLISIONLAYER.PLAYER, COLLISIONLAYER.SECRET },
		{ COLLISIONLAYER.PLAYER, COLLISIONLAYER.DENIALZONE },
		{ COLLISIONLAYER.PLAYER, COLLISIONLAYER.TOUCHENEMY },
		{ COLLISIONLAYER.PLAYERSHOT, COLLISIONLAYER.ENEMY },
		{ COLLISIONLAYER.SUPER, COLLISIONLAYER.ENEMY },
		{ COLLISIONLAYER.SUPER, COLLISIONLAYER.ENEMYSHOT }
	};

	List<PolySCollider>[] byLayer;
	bool wasPressed = false;

	void LateUpdate()
	{
		bool pressed = Input.GetMouseButton(0);
		// tapped is true only on the frame the button goes down; wasPressed is updated before the
		// pause return, so a press held through a pause is not a new tap after it.
		bool tapped = pressed && !wasPressed;
		wasPressed = pressed;
		if(Time.timeScale == 0)
		{
			return;
		}
		if(byLayer == null)
		{
			// One list per enum value, indexed by layer number, built once.
			byLayer = new List<PolySCollider>[System.Enum.GetValues(typeof(COLLISIONLAYER)).Length];
			for(int i = 0; i < byLayer.Length; i++)
			{
				byLayer[i] = new List<PolySCollider>();
			}
		}
		for(int i = 0; i < byLayer.Length; i++)
		{
			byLayer[i].Clear();
		}
		// Drops destroyed entries from the shared list.
		PolyCollider.all.RemoveAll(c => c == null);
		for(int i = 0; i < PolyCollider.all.Count; i++)
		{
			// A PolyCollider that is not a PolySCollider casts to null, and Live rejects it.
			PolySCollider sc = PolyCollider.all[i] as PolySCollider;
			if(Live(sc))
			{
				byLayer[(int)sc.clayer].Add(sc);
			}
		}

		for(int r = 0; r < meets.GetLength(0); r++)
		{
			List<PolySCollider> la = byLayer[(int)meets[r, 0]];
			List<PolySCollider> lb = byLayer[(int)meets[r, 1]];
			for(int i = 0; i < la.Count; i++)
			{
				for(int j = 0; j < lb.Count; j++)
				{
					// a receiver may have ended the level or switched colliders off
					if(!enabled)
					{
						return;
					}
					PolySCollider a = la[i];
					PolySCollider b = lb[j];
					// Live is checked again because an earlier contact this frame may have
					// disabled either side; radii 1 and 0.5 meet at any distance up to 1.5.
					if(Live(a) && Live(b) && Vector3.Distance(a.myT.position, b.myT.position) <= a.radius + b.radius)
					{
						a.CollisionEvent(b);
						b.CollisionEvent(a);
					}
				}
			}
		}

		if(tapped)
		{
			Tap(Input.mousePosition);
		}
	}

	static bool Live(PolySCollider c)
	{
		return c != null && c.enabled && c.gameObject.activeInHierarchy;
	}

	// a press through the ortho camera onto the ship plane, as MovementControl moves the ship
	void Tap(Vector3 screenPos)
	{
		Camera cam = StaticData.orthoCamera;
		if(cam == null)
		{
			return;
		}
		Ray ray = new Ray();
		ray.direction = cam.transform.forward;
		ray.origin = cam.ScreenToWorldPoint(screenPos);
		float enter = 0f;
		StaticData.currentShipPlane.Raycast(ray, out enter);
		Vector3 point = ray.GetPoint(enter);
		// The two touch layers combined; a tap hits when the point lies within the collider's own
		// radius.
		List<PolySCollider> touched = new List<PolySCollider>(byLayer[(int)COLLISIONLAYER.TOUCHENEMY]);
		touched.AddRange(byLayer[(int)COLLISIONLAYER.TOUCHABLE]);
		for(int i = 0; i < touched.Count; i++)
		{
			if(Live(touched[i]) && Vector3.Distance(point, touched[i].myT.position) <= touched[i].radius)
			{
				touched[i].CollisionEvent(null);
			}
		}
	}

	// the nearest enabled sphere collider of the layer that the ray crosses
	public static PolyCollider RayCastHit(Vector3 origin, Vector3 direction, int layer)
	{
		Vector3 dir = direction.normalized;
		PolyCollider best = null;
		float bestDist = Mathf.Infinity;
		for(int i = 0; i < PolyCollider.all.Count; i++)
		{
			PolySCollider sc = PolyCollider.all[i] as PolySCollider;
			if(!Live(sc) || (int)sc.clayer != layer)
			{
				continue;
			}
			Vector3 toCentre = sc.myT.position - origin;
			float along = Vector3.Dot(toCentre, dir);
			// Squared distance from the centre to the ray line; for example, origin (0,0,0),
			// direction (1,0,0), centre (5,1,0) and radius 2 give along 5, missSq 1, half √3 and
			// dist ≈ 3.27.
			float missSq = toCentre.sqrMagnitude - along * along;
			float rSq = sc.radius * sc.radius;
			if(missSq > rSq)
			{
				continue;
			}
			float half = Mathf.Sqrt(rSq - missSq);
			// Skips a sphere that lies wholly behind the origin.
			if(along + half < 0)
			{
				continue;
			}
			// An origin inside the sphere gives distance 0.
			float dist = Mathf.Max(along - half, 0);
			if(dist < bestDist)
			{
				bestDist = dist;
				best = sc;
			}
		}
		return best;
	}
}
