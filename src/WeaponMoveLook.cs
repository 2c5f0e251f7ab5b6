/*
 * Turns a weapon toward the current ship. It projects the ship's orthographic screen position onto
 * a horizontal plane through the weapon in perspective space and slerps toward that point each
 * frame. Optionally it undoes any step that leaves the weapon too far from its starting rotation.
 */
using UnityEngine;

public class WeaponMoveLook : WeaponMoveBase {
	
	[SerializeField]private CAMERASPACE camSpace = CAMERASPACE.ORTHO;
	[SerializeField]private Transform objToRotate;
	[SerializeField]private float yRotateOffset = 0; // eg wings rotate around 145 degrees, otherwise they stick up on the camera
	[SerializeField]private float maxAngularRot = 1.0f;
	
	[SerializeField]private bool useMinMaxAngles = false;
	[SerializeField]private float maxAngle;
	private Transform target;
	
	private Plane myPerspectivePlane_;
	private Quaternion origRot = Quaternion.identity;
	
	protected void Start(){
		
		perspCam = StaticData.perspCameraGround;
		orthoCam = StaticData.orthoCamera;
		target = StaticData.currentShipTransform;
		
		if( objToRotate == null ){
			objToRotate = this.transform;
		}
		
		origRot = objToRotate.rotation;
		
		// Three points that differ only in x and z define a horizontal plane at the weapon's
		// starting height.
		myPerspectivePlane_.Set3Points(
			objToRotate.position,
			new Vector3( objToRotate.position.x + 1, objToRotate.position.y, objToRotate.position.z ),
			new Vector3( objToRotate.position.x, objToRotate.position.y, objToRotate.position.z + 1 )
		);
	}
	
	void Update(){
		
		if(camSpace == CAMERASPACE.ORTHO){
			Vector3 screenPos = orthoCam.WorldToScreenPoint( target.position );
			
			float dist = 0.0f;
			Ray ray = perspCam.ScreenPointToRay( screenPos );
			myPerspectivePlane_.Raycast( ray, out dist );
			
			Vector3 planePos = ray.GetPoint( dist );
			
			Quaternion lookRot = Quaternion.LookRotation( planePos - objToRotate.position );
			
			Quaternion lastRot = objToRotate.rotation;
			
			// The blend fraction is maxAngularRot × deltaTime. For example, 1.0 at 60 fps moves
			// about 1/60 of the remaining way each frame.
			objToRotate.rotation = Quaternion.Slerp( objToRotate.rotation, lookRot, maxAngularRot * Time.deltaTime );
			
			// angle bounds
			if( useMinMaxAngles && Quaternion.Angle( objToRotate.rotation, origRot ) >= maxAngle ){
				
				// Reverting to last frame's rotation holds the weapon just inside the limit
				// instead of clamping it to exactly maxAngle.
				objToRotate.rotation = lastRot;
			}
		}
	}
}
