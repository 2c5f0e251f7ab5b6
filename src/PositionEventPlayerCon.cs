/*
 * Position event that copies its flag into the static player-control setting when run.
 */
using UnityEngine;

public class PositionEventPlayerCon : PositionEventBase {
	[SerializeField]
	private bool hasControl = true;

	public override void RunEvent (){
		base.RunEvent ();
		StaticData.playerHasControl = hasControl;
	}
}
