/*
 * Plays a reusable one-shot explosion effect. Init caches the object's parent, local position and
 * scale, then hides the object. RunExplosion shows it and starts each configured piece: animator,
 * sprite animation, sound, particles, camera shake and tweens. LateUpdate hides it again after
 * enabledTime seconds. Child explosions in optCascadeExps are initialized along with this one and
 * fired after optCascadeDelay. Calling Init again before reuse puts the object back under its
 * original parent, at its original local position and scale.
 */
using UnityEngine;

public class ExplosionController : MonoBehaviour
{
    [SerializeField]
    private Animator explosionAnimation = null;
    
    [SerializeField]
    private PolySpriteAnim polySAnim = null;
    
    [SerializeField]
    private AudioSource audioSource = null;
    [SerializeField]
    private AudioClip audioClip = null;
    
    [SerializeField]
    private PolyExplPartMan optExplosionParticle = null;
    
    [SerializeField]
    private Animation optCameraShake = null;
    
    [SerializeField]
    private AnimationClip optCameraShakeCLip = null;
    
    [SerializeField]
    private DEPARENTTYPE deparent = DEPARENTTYPE.DONTDEPARENT;
    
    /// <summary>
    /// DONTDEPARENT leaves the parent as it is, NONE moves the object to the scene root, and
    /// MAINCAM attaches it to the perspective ground camera.
    /// </summary>
    public enum DEPARENTTYPE
    {
        DONTDEPARENT,
        NONE,
        MAINCAM
    }
    
    [SerializeField]
    private string animationName = string.Empty;
    
    [SerializeField]
    private float enabledTime = 5.0f;
    /// <summary>
    /// Infinity means no hide is pending; RunExplosion sets this to Time.time + enabledTime.
    /// </summary>
    private float disableTime = Mathf.Infinity;
    
    [SerializeField]
    private bool randomRot = true;
    
    [SerializeField]
    private UITweener[] optTweens;
    
    [SerializeField]
    private float optCascadeDelay = 0.2f;
    
    [SerializeField]
    private ExplosionController[] optCascadeExps;
    
    private float nextCascadeTime = Mathf.Infinity;
    
    private Transform myT;
    private Transform origParent;
    
    private Vector3 origPosition = new Vector3();
    private Vector3 origScale = new Vector3();
    
    private Transform mainCameraTransform;
    
    private bool inited = false;
    public bool manuallyInit = false;
    
    private void Start()
    {
        // With manuallyInit set, the object initializes itself at start and disables this
        // component until RunExplosion enables it again.
        if(manuallyInit)
        {
            Init();
            enabled = false;
        }
    }
    
    public void Init()
    {
        // On the first call the original transform state is cached and the object is hidden;
        // audioSource must be assigned, since its clip is set without a null check.
        if(!inited)
        {
            audioSource.clip = audioClip;
            this.gameObject.SetActive(false);
            mainCameraTransform = StaticData.perspCameraGround.transform;
            
            if(optExplosionParticle != null)
            {
                optExplosionParticle.Init();
            }
            
            myT = transform;
            
            origParent = myT.parent;
            origPosition = myT.localPosition;
            origScale = myT.localScale;
            inited = true;
            
            if(optCascadeExps != null)
            {
                for(int i = 0; i < optCascadeExps.Length; i++)
                {
                    optCascadeExps[i].Init();
                }
            }
        }
        else
        {
            // Later calls restore the cached parent, local position and scale and clear any
            // pending hide, so the explosion can be rerun from its starting place.
            if(optExplosionParticle != null)
            {
                optExplosionParticle.Init();
            }
            
            disableTime = Mathf.Infinity;
            myT.parent = origParent;
            myT.localPosition = origPosition;
            myT.localScale = origScale;
            
        }
    }
    
    /// <summary>
    /// Init must have run first so that myT is set, except on the NONE branch, which fetches the
    /// transform itself.
    /// </summary>
    public void RunExplosion()
    {
        this.gameObject.SetActive(true);
        this.enabled = true;
        
        
        if(deparent == DEPARENTTYPE.MAINCAM)
        {
            myT.parent = StaticData.perspCameraGround.transform;
        }
        else if(deparent == DEPARENTTYPE.NONE)
        {
            if(myT == null)//incase enabled=false was called and then Init was trigerred by a an event
            {
                myT = transform;
            }
            myT.parent = null;
        }
        
        if(explosionAnimation)
        {
            if(randomRot)
            {
                // Random.Range with int arguments excludes the maximum, so the spin is a whole
                // number of degrees from 0 to 358.
                explosionAnimation.transform.Rotate(Vector3.forward, UnityEngine.Random.Range(0, 359), Space.Self);
            }
            explosionAnimation.enabled = true;
        }
        audioSource.Play();
             

        if (explosionAnimation != null)
            explosionAnimation.Play(animationName);
        
        
        if(polySAnim != null)
        {
            if(randomRot)
            {
                polySAnim.transform.Rotate(Vector3.forward, UnityEngine.Random.Range(0, 359), Space.Self);
            }
            polySAnim.gameObject.SetActive(true);
            polySAnim.Play();
        }
        
        
        // For example, a run at Time.time 10 with enabledTime 5 is hidden in the first LateUpdate
        // after time 15.
        disableTime = Time.time + enabledTime;
        
        if(optExplosionParticle != null)
            optExplosionParticle.Run();
        
        if(optCameraShake != null) 
        {
            optCameraShake.clip = optCameraShakeCLip;
            optCameraShake.Play();
        }
        
        if(optTweens != null && optTweens.Length > 0)
        {
            for(int i = 0; i < optTweens.Length; i++)
            {
                optTweens[i].PlayForward();
            }
        }
        
        if(optCascadeExps != null && optCascadeExps.Length > 0)
        {
            // A delay of zero or less leaves the cascade unscheduled, so the children are not
            // fired from here.
            if(optCascadeDelay <= 0.0f)
            {
                nextCascadeTime = Mathf.Infinity;
            }
            else
            {
                nextCascadeTime = Time.time + optCascadeDelay;
            }
            
        }
    }
    
    private void LateUpdate()
    {
        
        
        if (disableTime < Time.time)
        {
            if (explosionAnimation != null)
                explosionAnimation.enabled = false;
            
            this.gameObject.SetActive(false);
            // The object stays at the scene root until the next Init call restores origParent.
            transform.parent = null;
        }

        // This check still runs in the frame this object hides itself, and the reset to Infinity
        // means each RunExplosion fires the cascade at most once.
        if(nextCascadeTime < Time.time)
        {
            for(int i = 0; i < optCascadeExps.Length; i++)
            {
                optCascadeExps[i].RunExplosion();
            }
            
            nextCascadeTime = Mathf.Infinity;
        }
        
    }
}
