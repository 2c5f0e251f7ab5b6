/*
 * Fires position events in z order as a tracked transform moves forward. Start gathers and sorts
 * the events, then disables the component until it is enabled elsewhere. Update then fires each
 * event the transform passes, once each.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionEventManager : MonoBehaviour {

[SerializeField]
private PositionEventBase[] events;
[SerializeField]
private Transform eventTransfrom;
[SerializeField]
private bool getChildrenEvents = true;

private int curEvent;

private List<PositionEventBase> events_ = new List<PositionEventBase>();

	void Start () {
		List<PositionEventBase> positionEvents = new List<PositionEventBase>();
		foreach (Transform child in transform) {
			PositionEventBase cPEB = child.gameObject.GetComponent<PositionEventBase>();
			if(cPEB != null && child.gameObject.activeSelf){
				positionEvents.Add(cPEB);
			}
		}
		// When getChildrenEvents is set, active children carrying a PositionEventBase replace the
		// serialized array.
		if(getChildrenEvents)
			events = positionEvents.ToArray();
		events_.Clear();

		// Insertion sort by ascending z in which ties keep array order; for example, z 5, 2, 5
		// gives 2, 5, 5.
		for(int e =0; e < events.Length; e++){
			if(events_.Count == 0){
				events_.Add(events[e]);
			}else{//insert event in order
				bool wasInserted = false;
				for(int ii= 0; ii < events_.Count; ii++){
					if(events_[ii].eventPosition.z > events[e].eventPosition.z){
						events_.Insert(ii,events[e]);
						wasInserted = true;
						break;
					}
				}
				if(!wasInserted){
					events_.Add(events[e]);
				}
			}
		}
		curEvent = 0;
		enabled = false;
	}
	
	/// <summary>
	/// Several events can fire in one frame, and once all have fired the object deactivates.
	/// </summary>
	void Update () {
		while(curEvent < events_.Count &&
		      events_[curEvent].eventPosition.z < eventTransfrom.position.z){
			events_[curEvent].RunEvent();
			curEvent++;
		}

		if(curEvent >= events_.Count){
			gameObject.SetActive(false);
		}
	}
}
