/*
 * Picks the canister and glow colours for the selected ship when the scene starts, registers
 * itself with its colliders, and hides itself when hit by anything not on the SUPER layer.
 */
using UnityEngine;

public class CanisterController : MonoBehaviour, IPolyCollider {

	public SpriteRenderer glowSprite;

	public GameObject blueCanister;
	public GameObject greenCanister;
	public GameObject purpleCanister;

	public Color blueGlowColor1 = Color.blue;
	public Color blueGlowColor2 = Color.blue;
	public Color greenGlowColor1 = Color.green;
	public Color greenGlowColor2 = Color.green;
	public Color purpleGlowColor1 = Color.grey;
	public Color purpleGlowColor2 = Color.grey;

	public TweenColor glowTweener;

	public PolySCollider[] colliders;

	/// <summary>
	/// An unmatched ship name enables no canister and leaves the tweener's colours as they were.
	/// </summary>
	void Start(){
		if(StaticData.selectedShip == "A11"){
			glowTweener.from = blueGlowColor1;
			glowTweener.to = blueGlowColor2;
			blueCanister.gameObject.SetActive(true);
		}else if(StaticData.selectedShip == "N5"){
			glowTweener.from = purpleGlowColor1;
			glowTweener.to = purpleGlowColor2;
			purpleCanister.gameObject.SetActive(true);
		}else if(StaticData.selectedShip == "D13"){
			glowTweener.from = greenGlowColor1;
			glowTweener.to = greenGlowColor2;
			greenCanister.gameObject.SetActive(true);
		}

		for(int i =0; i < colliders.Length; i++){
			colliders[i].RegisterReceiver(this);
			colliders[i].intData = 252;
		}
	}

	/// <summary>
	/// Called back by each registered collider.
	/// </summary>
	public void CollisionEvent(PolyCollider pc){
		if(pc.clayer != COLLISIONLAYER.SUPER){
			gameObject.SetActive(false);
		}
	}
}
