using UnityEngine;

public class PerspToOrthoTrigger : MonoBehaviour {
	[SerializeField] Transform perspLocation = null;

	[HideInInspector][SerializeField] PerspToOrthoTrigger orthoLocation;

	Camera orthoCamera = null;
	Camera perspCamera = null;

	[SerializeField] bool registerSelf = false;
	float dist = 0;
	float lastdtoc;
	float dtocdiff = 0f;
	[HideInInspector] public bool isOrtho = false;

	PerspToOrthoTrigger myOrtho;

	[SerializeField] public PolySCollider mySphereCollider;
	Transform sphereT;

	Transform orthoCamT;
	Transform perspCamT;

	float nextUpdate;
	Plane curShipPlane;
	Transform myT;
	int screenHeight;
	float actualScreenXLeft;
	float actualScreenXRight;

	float origRAndScaleC;

	[SerializeField]
	private float scaleFactor = 0.3f;

	[SerializeField] PERSPCAMERA perspectiveCamera = PERSPCAMERA.GROUND;
	Vector3 origScale = Vector3.zero;
	[SerializeField] public float updateRateOverride = -1;

	Vector3 perspSS = Vector3.zero;
	Ray perspToOrthRay = new Ray();

	Vector3 lastPos = Vector3.zero;
	float origRadius = 1;
	Vector3 lastOrthoPos = Vector3.zero;
	float updateRate = 0.03f;

	protected void Start() {
		perspCamera = StaticData.perspCameraGround;
		orthoCamera = StaticData.orthoCamera;
		orthoCamT = orthoCamera.transform;

		origRadius = mySphereCollider.radius;
		updateRate = 0.02f;
		if(updateRateOverride >= 0f)
			updateRate = updateRateOverride;

		nextUpdate = updateRate + Random.Range(-0.0009f, 0.0009f);

		if(updateRateOverride >= 0) {
			updateRate = updateRateOverride;
			nextUpdate = updateRate;
		}

		perspCamT = perspCamera.transform;

		if(perspLocation == null) {
			perspLocation = transform;
		}

		sphereT = mySphereCollider.myT;

		curShipPlane = StaticData.currentShipPlane;

		myT = transform;

		origRAndScaleC = origRadius * scaleFactor;

		screenHeight = Screen.height;
		actualScreenXLeft = StaticData.actualLeftScreenBounds.x;
		actualScreenXRight = StaticData.actualRightScreenBounds.x;
	}

	void Update() {
		if(nextUpdate < Time.time) {

			if(perspLocation.position != lastPos || orthoCamT.position != lastOrthoPos) {
				perspSS = perspCamera.WorldToScreenPoint(myT.position);				 //Get the screen position of this sphere from this send persp camera
				perspToOrthRay = orthoCamera.ScreenPointToRay(perspSS);				 //Create a ray from the background orth camera for that screen position
				
				if(!curShipPlane.Raycast(perspToOrthRay, out dist))		 //Raycast the ray back at our ground plane to get the equivalent position for the orth cam
					return;

				Vector3 units = perspToOrthRay.GetPoint(dist);				 //The orth positon from our perspective location
				sphereT.position = units;													 //We set the position

				float perspDistance = Vector3.Distance(perspLocation.position, perspCamT.position);
				mySphereCollider.radius = (origRAndScaleC) * (1f / perspDistance);							 //We update the sphere radius so it is not too large or small close up or far away respectively
			}
			
			lastPos = perspLocation.position;
			lastOrthoPos = orthoCamT.position;

			nextUpdate = Time.time + updateRate;
		}
	}
}
