/*
 * Reactivates a list of objects one per interval after the component is enabled, and deactivates
 * them all when it is disabled.
 */
using UnityEngine;

public class EnableCollidersOverTime : MonoBehaviour {
	public GameObject[] objectsToEnable;
	int curObj = 0;
	public float timeBetweenEnables = 0.1f;
	float nextEnableTime = float.PositiveInfinity;
	
	void Update () {
		// Strict less-than, checked once per frame: with interval 0.1, objects turn on at the
		// first frames after 0.1, 0.2 and 0.3 seconds.
		if(nextEnableTime < Time.time){
			if(curObj < objectsToEnable.Length){
				objectsToEnable[curObj].SetActive(true);
				curObj++;
				nextEnableTime = Time.time + timeBetweenEnables;
			}else{
				nextEnableTime = float.PositiveInfinity;
			}
		}
	}

	void OnDisable(){
		curObj = 0;
		nextEnableTime = float.PositiveInfinity;
		for(int i = 0; i < objectsToEnable.Length; i++){
			objectsToEnable[i].SetActive(false);
		}
	}

	void OnEnable(){
		curObj = 0;
		nextEnableTime = Time.time + timeBetweenEnables;
	}

}
