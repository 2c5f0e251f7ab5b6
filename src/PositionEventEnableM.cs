/*
 * Position event that sets every GameObject in the array active or inactive, using one shared
 * flag.
 */
using UnityEngine;

public class PositionEventEnableM : PositionEventBase {
	[SerializeField]
	private GameObject[] goRoots;
	[SerializeField]
	private bool trueFalse;

	public override void RunEvent (){
		base.RunEvent();
		for(int i =0; i < goRoots.Length; i++){
			goRoots[i].SetActive(trueFalse);
		}
	}
}
