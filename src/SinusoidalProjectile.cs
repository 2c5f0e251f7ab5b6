/*
 * Moves a projectile along a forward direction while sliding it sideways by a sum of sine waves,
 * and frees it once it leaves the ortho play bounds.
 */
using UnityEngine;

public class SinusoidalProjectile : ProjectilBase {
	[SerializeField] SineData[] sineWaveData;
	[SerializeField] float speed = 1f;
	Vector3 forwardPath = Vector3.zero;
	Vector3 rightVec = Vector3.zero;

	float posf = 0f;
	Transform myT;
	Vector3 np = Vector3.zero;
	float rp = 0f;

	public override void Init ()
	{
		base.Init ();
		myT = transform;
		forwardPath = myT.forward;
		rightVec = myT.right;
	}

	public void ShotData(Vector3 path, Vector3 rightAngle, float speedi){
		Init ();
		rightVec = rightAngle;
		forwardPath = path;
		speed = speedi;
		// Starting the phase at PI makes each sine term zero at first, so the shot begins with no
		// sideways drift.
		posf = Mathf.PI;
	}

	public void ShotData(Vector3 path, Vector3 rightAngle, float speedi, int penValue, float timeAlive){
		Init();
		rightVec = rightAngle;
		penetrateValue = penValue;
		this.timeAlive = timeAlive;
		forwardPath = path;
		myT.forward = forwardPath;
		speed = speedi;
		posf = Mathf.PI;
	}

	public void SetSineData(SineData[] datai){
		sineWaveData = datai;
	}

	protected override void ProjectileUpdate ()
	{
		Vector3 currentPos = myT.position;

		if(currentPos.x < MovementControl.orthoSpaceXBounds.x  || currentPos.x > MovementControl.orthoSpaceXBounds.y || 
			currentPos.z < MovementControl.orthoSpaceZBounds.x || currentPos.z > MovementControl.orthoSpaceZBounds.y) {
			// Free is called, but the movement below still runs for this frame.
			Free();
		}

		posf += speed * Time.deltaTime;

		np = forwardPath * speed * Time.deltaTime;
		
		rp = 0;
		for(int i = 0; i < sineWaveData.Length; i++){
			// The sum acts as a sideways speed because it is multiplied by deltaTime below. For
			// one wave with frequency 1 and amplitude 2, the drift peaks at 2 units per second
			// when posf reaches 1.5 PI.
			rp += Mathf.Sin(posf * sineWaveData[i].frequency) * sineWaveData[i].amplitude;
		}
		
		myT.position += np + rightVec * rp * Time.deltaTime;
	}

	protected override void OnFree ()
	{
		base.OnFree ();
		myT.parent = null;
	}

	[System.Serializable]
	public class SineData {
		public float frequency = 0f;
		public float amplitude = 0f;
	}
}
