using UnityEngine;

public class PositionEventExpContr : PositionEventBase {
	public ExplosionController explosionController;
	public float delayTime;
	private float runTime = Mathf.Infinity;

	public override void RunEvent (){
		runTime = Time.time + delayTime;//set the time to run the explosion
		gameObject.SetActive(true);//enable this object to get update loop
		enabled = true;//allow update to be called
	}

	void Update(){
		if(runTime < Time.time){
			base.RunEvent();
			explosionController.gameObject.SetActive(true);
			explosionController.RunExplosion();
			enabled = false;
		}
	}
}
