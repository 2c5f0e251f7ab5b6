/*
 * Position event that calls RunMSE on each listed enemy, in array order.
 */
using UnityEngine;

public class PositionEventRunMSE : PositionEventBase {

	[SerializeField]
	private MultiStageEnemy[] mses;

	public override void RunEvent (){
		base.RunEvent ();
		for(int i =0; i < mses.Length; i++){
			mses[i].RunMSE();
		}
	}
}
