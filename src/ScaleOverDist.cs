/*
 * While enabled, adds up the distance this object moves, multiplied by distScaleStep, into
 * curStep. Enabling starts from zero at the current position, and disabling resets the total and
 * stops counting.
 */
using UnityEngine;

public class ScaleOverDist : MonoBehaviour
{
    public float maxScale = 2.0f;
    public float distScaleStep = 0.1f;

    private float curStep = 0.0f;
    private Transform myT;
    
    private bool running = false;
    
    private Vector3 lastPos = Vector3.zero;
    
	// Use this for initialization
	void Start () 
    {
        myT = transform;
	}
	
	// Update is called once per frame
	void LateUpdate () 
    {
        if (!running)
            return;

        
        // Distance is measured from one late update to the next: moving 5 units with a step of 0.1
        // adds 0.5.
        curStep += Vector3.Distance(myT.position, lastPos) * distScaleStep;
        
        if (curStep >= maxScale)
        {
            
        }
        
        lastPos = myT.position;
	}
    
    
    void OnDisable()
    {
        curStep = 0.0f;
        running = false;
    }
    
    void OnEnable()
    {
        myT = transform;
        
        curStep = 0.0f;
        // Recording the position here keeps the first frame from counting any movement made while
        // the object was disabled.
        lastPos = myT.position;
        running = true;
    }
}
