using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each zone registers itself under the sum of its position components, the key shadows rebuild
/// from the hit collider's position.
/// </summary>
public class PolyFakeShadowZone : MonoBehaviour 
{
    public AnimationCurve transitionCurve = null;
    
    //is this the default shadow zone if a player or shadow falls outside 
    //of these volumes then this is what is used as thier default scale / alpha
    public bool isDefaultZone = false;
    
    //used to identify the collider we hit
    private float myUID;
    
    public float desiredScaleMult = 1.0f;
    public float desiredAlphaMult = 1.0f;

    public static Dictionary<float, PolyFakeShadowZone> allZones = new Dictionary<float, PolyFakeShadowZone>();
    public static PolyFakeShadowZone defaultShadowZone = null;

    void Awake()
    {

        // Different positions can share a key, as (1, 0, 0) and (0, 1, 0) both give 1; the later
        // zone is then left unregistered.
        myUID = transform.position.x + transform.position.y + transform.position.z;
        
        if(allZones.ContainsKey(myUID) && allZones[myUID] != null)//a destroyed zone's key (a level loaded again) is free
        {
            Debug.LogWarning("Shadow Zone generated same, UID, move it slightly to generate a different key", gameObject);
            return;
        }

        if (isDefaultZone)
            defaultShadowZone = this;


        allZones[myUID] = this;
        enabled = false;//no need to be updating this actually
    }
}
