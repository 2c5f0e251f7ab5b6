/*
 * Drags a ship across a horizontal plane at its own height, following the mouse or one tracked
 * finger, and keeps it inside the screen edges. Init projects four bezel markers from the
 * perspective ground camera through the orthographic camera onto that plane, giving world X and Z
 * limits in static fields. Each frame, Update records the main camera's movement and shifts the Z
 * limits by it. While input is held, it raycasts the pointer onto the plane and moves the ship
 * relative to the camera through moveFilter. It then clamps the ship's bound markers to the limits
 * and banks the rotate container from sideways pointer motion.
 */
using UnityEngine;

public class MovementControl : MonoBehaviour {
	public Transform objtomove;
	public Transform objtorotate;
	public ShipController shipController;
	public Camera orthoViewCamera;
	public Transform leftBezel;
	public Transform topBezel;
	public Transform rightBezel;
	public Transform bottomBezel;
	public Transform leftBezelOrtho;
	public Transform rightBezelOrtho;
	/// <summary>
	/// Holds (left, right) world X of the play area, filled by Init; Vector3.zero converts
	/// implicitly to Vector2.
	/// </summary>
	[HideInInspector] public static Vector2 orthoSpaceXBounds = Vector3.zero;
	/// <summary>
	/// Holds (bottom, top) world Z; Update adds the camera's Z movement to both each frame so the
	/// limits scroll with the camera.
	/// </summary>
	[HideInInspector] public static Vector2 orthoSpaceZBounds = Vector3.zero;
	int curSmooth = 0;

	Transform leftShipBound;
	Transform rightShipBound;
	Transform topShipBound;
	Transform bottomShipBound;
	/// <summary>
	/// The previous pointer hit relative to the camera; Vector3.zero marks that no drag is in
	/// progress.
	/// </summary>
	Vector3 lastInputPosition = Vector3.zero;
	AvgFilterF bankSmoother = new AvgFilterF(15);
	AvgFilterV3 moveFilter = new AvgFilterV3(8);
	public float mult =  1f;
	public float mult2 =  1f;
	Ray orthoRay = new Ray();
	/// <summary>
	/// The ship is repositioned at most every 0.0125 s (80 times per second), independent of frame
	/// rate.
	/// </summary>
	float inputUpdateInterval = 0.0125f;
	float nextInputUpdate;
	/// <summary>
	/// fingerId of the touch driving the ship, or -1 when none is tracked.
	/// </summary>
	int curMoveFinger = -1;
	/// <summary>
	/// Ship position minus pointer hit, both relative to the camera, so the ship keeps its distance
	/// from the pointer instead of jumping onto it.
	/// </summary>
	Vector3 lastOffset = Vector3.zero;
	Plane shipPlane;
	public static Vector3 camMoveDelta = Vector3.zero;
	Transform camTransform;
	public static Vector3 camCurPos = Vector3.zero;
	Vector3 lastCamPos = Vector3.zero;

	void Awake(){
		Init();
	}

	/// <summary>
	/// Caches the containers, bound markers and camera that Update relies on, so it has to run
	/// first; StaticData.perspCameraGround and orthoCamera must already be set.
	/// </summary>
	public void Init () {
		objtomove = shipController.translateContainer;
		objtorotate = shipController.rotateContainer;
		float height = objtomove.position.y;
		// Plane with an upward normal through y = height.
		shipPlane = new Plane(Vector3.up,Vector3.up *height);
		StaticData.currentShipPlane = shipPlane;
		leftShipBound = shipController.leftBounds;
		rightShipBound = shipController.rightBounds;
		topShipBound = shipController.topBounds;
		bottomShipBound = shipController.bottomBounds;
		camTransform = Camera.main.transform;
		lastCamPos = camTransform.position;

		//ForwardPoint
			Ray orthoForward = orthoViewCamera.ScreenPointToRay(Vector3.zero);
		//LeftRightCalcs
		Vector3 tempVec= Vector3.zero;
		// For each bezel: world point to screen via the perspective camera, a ray from the ortho
		// camera at that screen point, a hit on the ship plane; the hit's x or z becomes the
		// limit.
		tempVec = StaticData.perspCameraGround.WorldToScreenPoint(leftBezel.position);
		orthoForward = orthoViewCamera.ScreenPointToRay(tempVec);
		float enter = 0f;
		shipPlane.Raycast(orthoForward,out enter);
		Vector3 temp  = orthoForward.GetPoint(enter);
		orthoSpaceXBounds.x = temp.x;
		
		tempVec = StaticData.perspCameraGround.WorldToScreenPoint(rightBezel.position);
		orthoForward = orthoViewCamera.ScreenPointToRay(tempVec);
		shipPlane.Raycast(orthoForward,out enter);
		temp  = orthoForward.GetPoint(enter);
		orthoSpaceXBounds.y = temp.x;
		
		//TopBottomcalcs
		tempVec = StaticData.perspCameraGround.WorldToScreenPoint(topBezel.position);
		orthoForward = orthoViewCamera.ScreenPointToRay(tempVec);
		shipPlane.Raycast(orthoForward,out enter);
		temp  = orthoForward.GetPoint(enter);
		orthoSpaceZBounds.y = temp.z;
		
		tempVec = StaticData.perspCameraGround.WorldToScreenPoint(bottomBezel.position);
		orthoForward = orthoViewCamera.ScreenPointToRay(tempVec);
		shipPlane.Raycast(orthoForward,out enter);
		temp  = orthoForward.GetPoint(enter);
		orthoSpaceZBounds.x = temp.z;
		
		StaticData.actualLeftScreenBounds = StaticData.perspCameraGround.WorldToScreenPoint(leftBezel.position);
		StaticData.actualRightScreenBounds = StaticData.perspCameraGround.WorldToScreenPoint(rightBezel.position);
		StaticData.actualLeftScreenBoundsO = StaticData.orthoCamera.WorldToScreenPoint(leftBezelOrtho.position);
		StaticData.actualRightScreenBoundsO = StaticData.orthoCamera.WorldToScreenPoint(rightBezelOrtho.position);
	}

	void Update () {


		if(Time.timeScale == 0){
			return;
		}
		// Computed before the control check so the limits keep following the camera while the
		// player has no control.
		Vector3 delta = camTransform.position - lastCamPos;
		lastCamPos = camTransform.position;
		camMoveDelta = delta;
		camCurPos = camTransform.position;
		orthoSpaceZBounds.x += delta.z;
		orthoSpaceZBounds.y += delta.z;

		if(!StaticData.playerHasControl){
			return;
		}

		bool bContinue = false;
		bool isTouch = false;
		//check for mouse
		if(Input.GetMouseButton(0)){
			bContinue = true;
		}

		//check touches
		bool foundFinger = false;
		int curFingerIndex = 0;
		int tCount = Input.touchCount;
		// Keeps following the same finger; if it has gone, foundFinger stays false and only the
		// mouse can drive.
		if(curMoveFinger != -1){
			for(int i = 0; i < tCount; i++){
				if(Input.GetTouch(i).fingerId == curMoveFinger){
					foundFinger = true;
					curFingerIndex = i;
					break;
				}
			}
		}else if(tCount >= 1){
			// Adopts the first touch; curFingerIndex stays 0, which matches it.
			curMoveFinger = Input.GetTouch(0).fingerId;
			foundFinger = true;
		}

		if(tCount >= 1 && foundFinger){
			bContinue = true;
			isTouch = true;
		}

		if(bContinue){

			if(lastInputPosition == Vector3.zero){
				//first press

				if(!isTouch){
					orthoRay.direction = orthoViewCamera.transform.forward;
					orthoRay.origin = orthoViewCamera.ScreenToWorldPoint(Input.mousePosition);
				}else{
					orthoRay.direction = orthoViewCamera.transform.forward;
					orthoRay.origin = orthoViewCamera.ScreenToWorldPoint(Input.GetTouch(curFingerIndex).position);
				}
				float enter = 0f;
				shipPlane.Raycast(orthoRay,out enter);
				Vector3 hitPoint = orthoRay.GetPoint(enter);
				Vector3 objtoMovePos= (hitPoint-camTransform.position);
				lastInputPosition = objtoMovePos;
				// Example: ship at camera+(2,0,5) and pointer at camera+(0,0,3) give lastOffset
				// (2,0,2).
				lastOffset = objtomove.position-(camTransform.position)-objtoMovePos;
				moveFilter.Fill(objtoMovePos);



			}else{
				//Get the hitpoint
				if(!isTouch){
					orthoRay.direction = orthoViewCamera.transform.forward;
					orthoRay.origin = orthoViewCamera.ScreenToWorldPoint(Input.mousePosition);
				}else{
					orthoRay.direction = orthoViewCamera.transform.forward;
					orthoRay.origin = orthoViewCamera.ScreenToWorldPoint(Input.GetTouch(curFingerIndex).position);
				}
				float enter = 0f;
				shipPlane.Raycast(orthoRay,out enter);
				Vector3 hitPoint = orthoRay.GetPoint(enter);
				Vector3 objtoMovePos= (hitPoint-camTransform.position);
				//smoothing
				
				
				if(nextInputUpdate <= Time.time){
					objtomove.position = moveFilter.AddSampleAndCalc(objtoMovePos) + lastOffset  + camTransform.position; 
					Vector3 boundedPos = Vector3.zero;
					// Shifts the ship by (limit - marker x). Example: limit -5, marker -6, ship -4
					// gives new x -5+2 = -3, putting the marker on -5. lastOffset is rebased so
					// later filtered positions continue from the clamped spot.
					if(leftShipBound.position.x < orthoSpaceXBounds.x){
						boundedPos = objtomove.position - camTransform.position;
						boundedPos.x = orthoSpaceXBounds.x-(camTransform.position.x)+(objtomove.position.x-leftShipBound.position.x);
						objtomove.position = boundedPos + camTransform.position;
						lastOffset = (objtomove.position-moveFilter.Avg()-camTransform.position); 
					}
					
					else if(rightShipBound.position.x > orthoSpaceXBounds.y){
						boundedPos = objtomove.position - camTransform.position;
						boundedPos.x = orthoSpaceXBounds.y-(camTransform.position.x)+(objtomove.position.x-rightShipBound.position.x);
						objtomove.position = boundedPos + camTransform.position;
						lastOffset = (objtomove.position-moveFilter.Avg()- camTransform.position);
					}
					// Same clamp on Z; the else-if chains correct at most one side per axis per
					// update.
					if(bottomShipBound.position.z < orthoSpaceZBounds.x){
						boundedPos = objtomove.position-camTransform.position;
						boundedPos.z =  orthoSpaceZBounds.x-(camTransform.position.z)+(objtomove.position.z-bottomShipBound.position.z);
						objtomove.position = boundedPos+camTransform.position;
						lastOffset = (objtomove.position-moveFilter.Avg()-camTransform.position);
					}else
					if(topShipBound.position.z > orthoSpaceZBounds.y){
						boundedPos = objtomove.position-camTransform.position;
						boundedPos.z = orthoSpaceZBounds.y-(camTransform.position.z)+(objtomove.position.z-topShipBound.position.z);
						objtomove.position = boundedPos+camTransform.position;
						lastOffset = (objtomove.position-moveFilter.Avg()-camTransform.position);
					}
					
					
					// Sideways pointer motion, scaled by -mult2, becomes the bank angle before
					// smoothing.
					Vector3 subtZ = objtoMovePos-lastInputPosition;
					Vector3 bankAngles = objtorotate.eulerAngles;
					bankAngles.z = -subtZ.x *mult2;
					bankAngles.z =  bankSmoother.AddSampleAndCalc(bankAngles.z);
					objtorotate.eulerAngles = bankAngles;
					nextInputUpdate = Time.time + inputUpdateInterval;
				}
				lastInputPosition = objtoMovePos;
			}
		}else{
			// With no input, the finger is released, the drag ends and the bank eases toward 0 by
			// feeding zero samples.
			curMoveFinger = -1;
			lastInputPosition = Vector3.zero;
			Vector3 bankAngles =  objtorotate.eulerAngles;
			bankAngles.z = bankSmoother.AddSampleAndCalc(0f);
			objtorotate.eulerAngles = bankAngles;
		}

		// Releasing the mouse clears the offset and resets the translate container's rotation, so
		// the next press recomputes everything.
		if(Input.GetMouseButtonUp(0)){
			objtomove.eulerAngles = Vector3.zero;
			lastInputPosition = Vector3.zero;
			lastOffset = Vector3.zero;
		}

		if(curMoveFinger != -1){
			int tCount2 = Input.touchCount;
			for(int i = 0; i < tCount2; i++){
				if(Input.GetTouch(i).fingerId == curMoveFinger){
					// An ended or canceled finger resets the same state as a mouse release; the
					// next touch is then adopted.
					if(Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled){
						curMoveFinger = -1;
						lastInputPosition = Vector3.zero;
						objtomove.eulerAngles = Vector3.zero;
						lastOffset = Vector3.zero;
						break;
					}
					break;
				}
			}
		}
	}
}
