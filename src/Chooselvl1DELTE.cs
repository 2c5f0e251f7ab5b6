/*
 * On click, hides the label, shows the loading object, then loads level-1-1 after a 1.25 second
 * wait.
 */
using UnityEngine;
using System.Collections;

public class Chooselvl1DELTE : MonoBehaviour {

	public GameObject tempLevelLoad;

	public UILabel loadLabel;

	void OnClick(){
		loadLabel.enabled = false;
		tempLevelLoad.SetActive(true);
		StartCoroutine(WaitLoad());
	}

	private IEnumerator WaitLoad(){
		yield return new WaitForSeconds(1.25f);
		Application.LoadLevel("level-1-1");
	}
}
