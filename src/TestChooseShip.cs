/*
 * Stores the clicked button's ship name in shared static data as the selected ship.
 */
using UnityEngine;

public class TestChooseShip : MonoBehaviour {
	
	public string ship;
	
	public void OnClick(){
		Debug.Log("CHOSE: "+ship);
		StaticData.selectedShip = ship;
	}
}
