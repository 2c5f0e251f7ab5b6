/*
 * Plays every listed mesh color animation forward when any registered collider reports a
 * collision, then ignores further collisions until timeBetweenColorPlay seconds pass.
 */
using UnityEngine;

public class HoverSecretCon : MonoBehaviour, IPolyCollider {
	public PolySCollider[] colliders;
	public PolyAnimMeshVColor[] meshColorAnims;

	float nextPlayTime = 0f;
	public float timeBetweenColorPlay = 1.0f;

	void IPolyCollider.CollisionEvent(PolyCollider pcollider){
		// The cooldown is only set inside the loop, so an empty meshColorAnims array never starts
		// one.
		if(nextPlayTime < Time.time){
			for(int i = 0; i < meshColorAnims.Length; i++){
				meshColorAnims[i].PlayForward();
				nextPlayTime = Time.time + timeBetweenColorPlay;
			}
		}
	}

	void Awake() {
		for(int i = 0; i < colliders.Length; i++) {
			colliders[i].RegisterReceiver(this);
		}
	}
}
