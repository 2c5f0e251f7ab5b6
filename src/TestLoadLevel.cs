/*
 * On click, shows a loading object and starts additively loading scene index 1 in a coroutine,
 * logging once the load finishes.
 */
using UnityEngine;
using System.Collections;

public class TestLoadLevel : MonoBehaviour {
	
	public GameObject loadLevelRootObj;
	
	public void OnClick(){
		loadLevelRootObj.SetActive(true);
		StartCoroutine(LoadLevel());
	}
	
	public IEnumerator LoadLevel(){
		
		AsyncOperation ao = Application.LoadLevelAdditiveAsync( 1 );
		
		yield return ao; // wait till level loads
		
		Debug.Log("Loading complete");
	}
}
