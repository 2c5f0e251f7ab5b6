using UnityEngine;
using System.Collections.Generic;

public class PolyFakeShadowCon : MonoBehaviour
{

    private Transform myT;
    //the sprite renderer of the shadow
    private SpriteRenderer sRenderer;

    //the original scale of the shadow at defualt
    private Vector3 origScale = Vector3.zero;
    //the original alpha of the shadow
    private float origAlpha = 0.7f;
    
    private Color colorPasser = Color.grey;
    
    //the objects starting scale
    private float origScaleFactor = 1.0f;

    
    //use the perspective camera to find the screen point, otherwise the ortho camera
    public bool usePersp = true;

    //this gets set first to startup time but 
    //just in case it must be set for a promise like this
    private float nextUpdateTime = Mathf.Infinity;
    private float updateFrequency = 0.1f;

    
    //the minimum alpha before disabling the renderer
    private float minAlphaBeforeDisable = 0.1f;
    
	// Use this for initialization
	void Start () 
    {
        // A component disabled in the inspector skips setup.
        if (!enabled)
            return;

        myT = transform;
        sRenderer = gameObject.GetComponent<SpriteRenderer>();
        
        

        // Turning the script off here keeps Update from touching a missing renderer.
        if (sRenderer == null)
        {
            Debug.LogWarning("Objcet does not have sprite renderer!", gameObject);
            enabled = false;//disable this script!!!
            return;
        }
        

        // defaultShadowZone must be set by a zone's Awake before this Start; authored alpha 0.8
        // with multiplier 0.5 gives a base of 0.4.
        origScale = PolyFakeShadowZone.defaultShadowZone.desiredScaleMult * myT.localScale;
        origAlpha = PolyFakeShadowZone.defaultShadowZone.desiredAlphaMult * sRenderer.color.a;
        myT.localScale = origScale;

        colorPasser = sRenderer.color;
        colorPasser.a = origAlpha;
        sRenderer.color = colorPasser;
        
        // The random offset of up to one second spreads the first zone queries of many shadows
        // across frames.
        nextUpdateTime = Time.time + (UnityEngine.Random.Range(0.0f, 1.0f)) + updateFrequency;
    }


    void Update()
    {
        if (nextUpdateTime < Time.time)
        {
            //requery for a new zone
            Vector3 posToUse;
            if (usePersp)
            {
                posToUse = StaticData.perspCameraGround.WorldToScreenPoint(myT.position);
            }
            else
            {
                posToUse = StaticData.orthoCamera.WorldToScreenPoint(myT.position);
            }

            // The ray always comes from the perspective camera, even when the screen point came
            // from the ortho camera.
            Ray ray = StaticData.perspCameraGround.ScreenPointToRay(posToUse);


            RaycastHit result;

            if (Physics.Raycast(ray, out result, 50.0f))
            {

                Vector3 collVec = result.transform.position;//delear we are raycasting onto a shadow zone collider
                // This key must match the one PolyFakeShadowZone builds in Awake; a hit collider
                // at (1, 2, 3) gives 6.
                float zoneKey = collVec.x + collVec.y + collVec.z;

                PolyFakeShadowZone zone = null;
                PolyFakeShadowZone.allZones.TryGetValue(zoneKey, out zone);//stays null if the collider hit
                //is not a shadow zone registered in the allZones (the ground)
              
                if (zone != null)
                {
                    //update the scale
                    float amt = zone.transitionCurve.Evaluate(result.textureCoord.y);

                    
                    // amt 0 keeps the base values and amt 1 applies the zone multipliers fully;
                    // multiplier 0.5 at amt 0.5 scales by 0.75.
                    myT.localScale = origScale * (Mathf.Lerp(1.0f, zone.desiredScaleMult, amt));
                    colorPasser.a = origAlpha * (Mathf.Lerp(1.0f, zone.desiredAlphaMult, amt));

                    sRenderer.color = colorPasser;
                    
                    // Below 0.1 alpha the renderer is hidden instead of drawing a faint shadow.
                    if (colorPasser.a < minAlphaBeforeDisable)
                    {
                        sRenderer.enabled = false;
                    }
                    else
                    {
                        sRenderer.enabled = true;
                    }
                }
            }
            else
            {
                //dont use a zone the player is somewhat ground and at this point dropped a zone requery to check
                //it is in zones
                myT.localScale = origScale;
                // With no hit within 50 units the shadow falls back to the default-zone scale and
                // alpha.
                colorPasser.a = origAlpha;
                sRenderer.color = colorPasser;
                
                if (colorPasser.a < minAlphaBeforeDisable)
                {
                    sRenderer.enabled = false;
                }
                else
                {
                    sRenderer.enabled = true;
                }
            }
        }
    }
}
