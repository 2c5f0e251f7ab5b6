/*
 * Position event that sets one GameObject active or inactive, per its flag, when run.
 */
using UnityEngine;

public class PositionEventEnable : PositionEventBase {

	[SerializeField]
	private GameObject rootGO;
	[SerializeField]
	private bool truefalse;

	public override void RunEvent (){
		base.RunEvent ();
		rootGO.SetActive(truefalse);
	}
}
