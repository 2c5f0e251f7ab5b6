/*
 * Turns the object to face the direction it is moving in. Movement is measured relative to
 * MovementControl.camCurPos, so camera motion does not count. Each sample aims at a point 20 units
 * ahead along the latest displacement, passes that point through posFilter, and eases the rotation
 * toward the resulting look direction.
 */
using UnityEngine;

public class RotateOnVelVec : MonoBehaviour
{
    private float lastYRot = 0.0f;
    private Transform myT;
    
    [SerializeField]
    private float power = 1.0f;
    [SerializeField]
    private float maxRotPerFrame = 0.1f;
    
    [SerializeField]
    private bool calculateRotation = true;

    private AvgFilterV3 posFilter = new AvgFilterV3(10);
    private AvgFilterF rotFilter = new AvgFilterF(10);
    
    private Vector3 lastPos = Vector3.zero;
    private Vector3 lastNormalizedHeading = Vector3.zero;
    
    float minTimeSample = 0.025f;
    private float nextSampleTime = Mathf.Infinity;
    
    private bool once = false;
    
	// Use this for initialization
	void Start () 
    {
        myT = transform;
        
        lastPos = myT.position;
        // This works out to -forward, since (p - (p + 10 * forward)) is -10 times forward before
        // normalizing.
        lastNormalizedHeading = (lastPos - (lastPos + (myT.forward * 10))).normalized;
        
        nextSampleTime = Time.time + minTimeSample + UnityEngine.Random.RandomRange(-0.009f, 0.009f);
        // This overrides the randomized time above, so sampling runs on every Update once
        // Time.time is above zero.
        nextSampleTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update () 
    {

        if(nextSampleTime < Time.time)
        {
            Vector3 heading = (myT.position - MovementControl.camCurPos) - lastPos;

            // A zero displacement has no direction to face, so it is skipped.
            if (heading != Vector3.zero)
            {
                Vector3 normalizedHeading = heading.normalized;
                
                Vector3 sendPos = (myT.position - MovementControl.camCurPos) + (normalizedHeading * 20.0f);
                
                // LookAt only computes the target rotation; the original rotation is put back
                // before blending.
                Quaternion qBefore = myT.rotation;
                myT.LookAt(posFilter.AddSampleAndCalc(sendPos) + MovementControl.camCurPos);
                Quaternion qAfter = myT.rotation;
                myT.rotation = qBefore;
                
                // Each frame moves a fraction Time.deltaTime * 7.5 of the way, for example 0.125
                // at 60 frames per second.
                myT.rotation = Quaternion.Slerp(qBefore, qAfter, Time.deltaTime * 7.5f);

                if(calculateRotation)
                {
                }
                
            }
            
            // Stored relative to the camera to match how heading is computed on the next sample.
            lastPos = myT.position - MovementControl.camCurPos;
            
            nextSampleTime = Time.time + minTimeSample;
            nextSampleTime = 0.0f;
        }
        
	}
}
