/*
 * Waits a set number of frames, then activates or deactivates every listed object at once and
 * switches itself off.
 */
using UnityEngine;

public class PolyInitMultiple : MonoBehaviour
{
	public GameObject[] scriptsToInit;
	
	public bool toEnable;
	
	private int curFrame = 0;
	public int framesTillEnable = 50;

	// Use this for initialization
	void Start ()
	{
		curFrame = 0;
	}
	
	
	void Update()
	{
		curFrame++;
		// With the default of 50, the switch happens on the 50th Update.
		if(curFrame >= framesTillEnable)
		{
			for(int i = 0; i < scriptsToInit.Length; ++i)
			{
				scriptsToInit[i].SetActive(toEnable);
			}		
			this.enabled = false;
			
			framesTillEnable = 86400;
		}
	}
	
}
