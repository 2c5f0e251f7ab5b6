using UnityEngine;

//this can be inheritted for other types of ekvents
public class PositionEventBase : MonoBehaviour {
	public Vector3 eventPosition = Vector3.zero;

	public bool useCurrentPosition = true;

	void Awake(){
		if(useCurrentPosition){
			eventPosition = transform.position;
		}
	}

	//this class uses itself, but if inheritted this function can be customized
	public virtual void RunEvent(){
	}
}
