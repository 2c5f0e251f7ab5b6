/*
 * Counts collider hits on a hidden object and plays its color animators on every hit. Once enough
 * hits accumulate, it records the secret's ID and disables its collider. It then releases a burst
 * of pooled coins aimed at the ship. The drop point is found by projecting the object's screen
 * position through the orthographic camera onto the current ship plane.
 */
using UnityEngine;
using IEnum;

public class TouchableSecret : MonoBehaviour, IPolyCollider {
	public PolyCollider myCollider;
	public string secretID = string.Empty;
	public PolyAnimMeshVColor[] colorAnimators;
	public int coinWorth = 5;
	public int touchCount = 1;
	private int curTouches;
	
	private Ray r = new Ray();
	
	void Awake () {
		myCollider.RegisterReceiver(this);
	}
	
	public void CollisionEvent(PolyCollider pc) {
		curTouches++;
		
		if(colorAnimators != null && colorAnimators.Length > 0){
			for(int i = 0 ; i < colorAnimators.Length ; ++i ){
				colorAnimators[i].PlayForward();
			}
		}
		
		// The reward fires when the count reaches touchCount, e.g. on the third hit when
		// touchCount is 3.
		if(curTouches >= touchCount ){
			StaticData.secretIDsFound.Add(secretID);
			myCollider.enabled = false;
			
			r.direction = StaticData.orthoCamera.transform.forward;
			
			Vector3 screenPos = StaticData.perspCameraGround.WorldToScreenPoint( this.transform.position );
			// Converts the object's screen position under the ground perspective camera into a ray
			// origin for the orthographic camera, so the ray meets the ship plane where the object
			// appears on screen.
			r.origin = StaticData.orthoCamera.ScreenToWorldPoint( screenPos );
			
			float dist = 0;
			StaticData.currentShipPlane.Raycast( r, out dist );
			Vector3 planePos = r.GetPoint( dist );
			
			GameObject coinDropPos = new GameObject();
			coinDropPos.transform.position = planePos;
			
			LevelSetup.PlaySecretSound();
			for(int i = 0 ; i < coinWorth; ++i ){
				LinearProjectile coin = CoinManager.coinPool.Retrieve();
				coin.transform.parent = CoinManager.origParent;
				coin.SetDamage((int)EnumProjectileBehavior.COIN_DMG);
				Vector3 randDir = Vector3.zero;
				randDir.x = Random.RandomRange(-1.0f,1.0f);
				randDir.y = 0;
				randDir.z = Random.RandomRange(-1.0f,1.0f);
				// Each coin starts up to 1.5 units from the drop point on both horizontal axes,
				// with zero vertical offset, and is aimed at the ship's current position.
				coin.transform.position = planePos + 1.5f*randDir;
				Vector3 dir = StaticData.currentShipTransform.position - coin.transform.position;
				coin.ShotData(dir.normalized,0);
			}
			Destroy(coinDropPos);
		}
	}
}
