/*
 * Activates a target object on Start and deactivates it again after a set number of frames.
 */
using UnityEngine;

public class PolyIniter : MonoBehaviour
{
	[SerializeField]
	private GameObject objToInit;
	
	[SerializeField]
	public int frameCountTillDisable = 10;
	
	
	int curFrameCount = 0;
	
	// Use this for initialization
	void Start ()
	{
		if(objToInit == null)
		{
			// With no target assigned, the component acts on its own GameObject.
			objToInit = gameObject;
		}
		
		objToInit.SetActive(true);
		
		curFrameCount = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The check runs before the increment, so with the default of 10 the target is deactivated
		// on the eleventh Update.
		if(curFrameCount >= frameCountTillDisable)
		{
			this.enabled = false;
			objToInit.SetActive(false);
		}
		
		curFrameCount++;
	}
}
