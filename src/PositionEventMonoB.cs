/*
 * Position event that enables or disables every listed component together, following one
 * serialized flag, when run.
 */
using UnityEngine;

public class PositionEventMonoB : PositionEventBase {

	[SerializeField]
	private MonoBehaviour[] monoBeahviours;
	[SerializeField]
	private bool trueFalse;

	public override void RunEvent (){
		base.RunEvent ();

		for(int i =0; i < monoBeahviours.Length; i++){
			monoBeahviours[i].enabled = trueFalse;
		}
	}
}
