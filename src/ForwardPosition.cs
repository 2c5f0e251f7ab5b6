/*
 * Every frame, copies this object's world position onto receiverObject, which must be assigned.
 */
using UnityEngine;

public class ForwardPosition : MonoBehaviour {

	public Transform receiverObject;
	
	void  Update (){
		receiverObject.position=transform.position;
	}
}
