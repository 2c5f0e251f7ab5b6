/*
 * Turns its game object off once warmupTime seconds have passed since Start.
 */
using UnityEngine;

public class DisableAfterWarmup : MonoBehaviour
{
    [SerializeField]
    private float warmupTime = 0.0f;
    //start off infinity
    private float disableTime = Mathf.Infinity;
    
	void Start () 
    {
        disableTime = Time.time + warmupTime;
	}
	
	void Update () 
    {
        // disableTime stays at infinity until Start runs, so no earlier frame can turn the object
        // off.
        if(disableTime < Time.time)
        {
            gameObject.SetActive(false);
            this.enabled = false;
        }
	}
}
