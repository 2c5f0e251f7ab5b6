/*
 * Position event that plays its animation group when run.
 */
using UnityEngine;

public class PositionEventAnimGrp : PositionEventBase {

	[SerializeField]
	private AnimationGroupController animGroup;

	public override void RunEvent (){
		animGroup.PlayGroup();
	}
}
