/*
 * Keeps its GameObject alive across scene loads; the level-list coroutine only yields one frame.
 */
using UnityEngine;
using System.Collections;

public class ConstantServerCom : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject.DontDestroyOnLoad(gameObject);
	}
	
	IEnumerator RetrieveLatestLevelList() {
    	yield return null;
	}
	
}
