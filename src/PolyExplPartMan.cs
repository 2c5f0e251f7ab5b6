/*
 * Sets up and fires a particle burst. The first call to Init builds a horizontal plane at the
 * template particle system's height, hides any preset particle objects, picks or clones a particle
 * system, and scales its particle cap by a global percent. Later Init calls clear that system and
 * stop its emission. Run starts emission again and, when showInAirPlane is set, moves this object
 * to the point where the camera ray through it meets the plane. Init must run before Run.
 */
using UnityEngine;

public class PolyExplPartMan : MonoBehaviour
{
    public Color[] startColors = null;

    private Plane particlePlane = new Plane();
    
    protected PolyExplParticle[] particlesToUse = null;
    
    public Vector2 lifetimeRange = Vector2.zero;
    public Vector2 distRange = Vector2.zero;
    public Vector2 countRange = Vector2.zero;
    
    public Vector3 startEulerAngles = Vector3.zero;

	public AnimationCurve sizeCurve = null;
	public AnimationCurve alphaCurve = null;
	public AnimationCurve velocityCurve = null;
    
    private PolyExplParticle[] allParts = null;
    
    public bool useLocalSpace = false;
    
    public ParticleSystem optCustomParticle = null;
    
    private ParticleSystem myPS = null;
    
    private Transform myT;
    
    private int totalParts;
    
    private bool inited = false;
    
    private int origPartCount = 50;
    
    public bool isPersp = true;

    void Awake()
    {
    }
    
    public bool showInAirPlane = true;
    
    public void Init()
    {
        if (!inited)
        {
            Vector3 lpos = LevelSetup.shurikenSmall.transform.position;
            // The three points differ only in x and z, so they define a horizontal plane, with its
            // normal along y, at the template's height.
            particlePlane = new Plane(lpos, new Vector3(lpos.x + 1.0f, lpos.y, lpos.z), new Vector3(lpos.x, lpos.y, lpos.z + 1.0f));
            
            
            myT = transform;

            if (particlesToUse != null && particlesToUse.Length > 0)
            {
                for (int i = 0; i < particlesToUse.Length; i++)
                {
                    particlesToUse[i].gameObject.SetActive(false);

                }
            }



            // With no custom system, a countRange.y below 50 picks the small template and anything
            // else picks the large one. The clone is parented here at local zero so it moves with
            // this object.
            if(optCustomParticle == null)
            {
                if (countRange.y < 50)
                {
                    myPS = Instantiate(LevelSetup.shurikenSmall);
                }
                else
                {
                    myPS = Instantiate(LevelSetup.shurikenLarge);
                }
                
                myPS.transform.parent = transform;
                myPS.transform.localPosition = Vector3.zero;
            }
            else
            {
                myPS = optCustomParticle;
            }

            // The cap is scaled from the system's own maximum: 200 at 0.5 gives 100, with the
            // fraction cut off.
            origPartCount = myPS.maxParticles;

            myPS.maxParticles = (int)(origPartCount * StaticData.particlePercent);


            inited = true;
        }
        else
        {
            // Repeat calls reset the existing system instead of making a new one.
            myPS.Clear();
            myPS.enableEmission = false;
        }
    }
    
    public void Run()
    {
        myPS.enableEmission = true;
        myPS.Play();
        
        if(showInAirPlane)
        {
            Vector3 pos = Vector3.zero;
            Ray ray;
            
            // isPersp decides which camera is used to project the position and cast the ray back.
            if(isPersp)
            {
                // Projecting the position to the screen and casting back from that point gives a
                // ray from the camera that passes through the object.
                pos = StaticData.perspCameraGround.WorldToScreenPoint(myT.transform.position);
                ray = StaticData.perspCameraGround.ScreenPointToRay(pos);
            }
            else
            {
                pos = StaticData.orthoCamera.WorldToScreenPoint(myT.transform.position);
                ray = StaticData.orthoCamera.ScreenPointToRay(pos);
            }
            
            
            float distance;
            
            particlePlane.Raycast(ray, out distance);
            
            // The object moves along the ray onto the plane, so it stays at the same screen point
            // but now sits at the plane's height.
            myT.position = ray.GetPoint(distance);
        }
    }
}
