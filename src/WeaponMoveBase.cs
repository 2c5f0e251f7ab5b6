/*
 * Caches StaticData's ground perspective and orthographic cameras on Awake for weapon-moving
 * subclasses.
 */
using UnityEngine;

public class WeaponMoveBase : MonoBehaviour {
	protected Camera perspCam;
	protected Camera orthoCam;
	
	protected virtual void Awake(){
		perspCam = StaticData.perspCameraGround;
		orthoCam = StaticData.orthoCamera;
	}
}
