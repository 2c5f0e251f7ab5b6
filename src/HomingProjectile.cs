/*
 * Moves a projectile forward at a fixed speed each frame. With a target it steers toward it for a
 * limited time; with none, a sidewinder weaves by turning about the world up axis along a sine
 * wave. ShotData must follow Init, since it writes through the transform cached there. The
 * projectile frees itself once its position leaves the ortho-space bounds.
 */
using UnityEngine;

public class HomingProjectile : ProjectilBase
{

    [SerializeField] private Transform myT;

    [SerializeField] private Transform target;

    [SerializeField] private ExplosionController optExpController;

    [SerializeField] private float speed = 1;

    [SerializeField] private float maxAngularRot = 1;

    [SerializeField] private float maxTrackTime = float.PositiveInfinity;

    AvgFilterF lookFilter = new AvgFilterF(60);
    AvgFilterV3 rotFilter = new AvgFilterV3(60);

    [SerializeField] private bool removeIfOffscreen = true;

    [SerializeField] private bool isSidewinder;
    [SerializeField] private float sidewinderCurveFactor = 5;
    [SerializeField] private float timeBetweenSWdirChance = 1.5f;
    [SerializeField] private Vector2 freqRange = Vector2.zero;
    [SerializeField] private Vector2 ampRange = Vector2.zero;

    float freq = 1;
    float amp = 1;

    Vector3 lastForwardVec = Vector3.zero;
    Vector3 lastPos = Vector3.zero;

    //timer to track how long it should track for a target
    float trackEndTime = float.PositiveInfinity;

    float sinStep = 0;

    public override void Init()
    {
        base.Init();
        myT = transform;
        if (optExpController != null)
        {
            optExpController.Init();
        }
    }
    public void RemoveIfOffscreen(bool val)
    {
        removeIfOffscreen = val;
    }
    public void ShotData(Vector3 initPath, float speedi, int damagei, Transform targeti, float maxAngRot, float maxTrackTimei)
    {
        if (optExpController != null)
        {
            optExpController.Init();
        }
        speed = speedi;
        damage = damagei;
        target = targeti;
        maxAngularRot = maxAngRot;
        myT.forward = initPath;
        lastForwardVec = initPath;
        maxTrackTime = maxTrackTimei;
        // With the default infinite maxTrackTime it tracks forever. Once the deadline passes, it
        // flies straight along its last heading.
        trackEndTime = Time.time + maxTrackTime;
        // Amplitude, frequency and a random starting phase within two sine periods are rolled only
        // for sidewinders without a target.
        if (target == null && isSidewinder)
        {
            amp = Random.Range(ampRange.x, ampRange.y);
            freq = Random.Range(freqRange.x, freqRange.y);
            sinStep = Random.Range(0, (float)System.Math.PI*4);
        }
    }

    protected override void Hit()
    {

        if (optExpController != null)
        {
            optExpController.RunExplosion();
        }
        base.Hit();
    }

    protected override void ProjectileUpdate()
    {
        // The bounds test uses the position from before this frame's move.
        Vector3 pPos = myT.position;
        base.ProjectileUpdate();
        if (removeIfOffscreen)
        {
            if (pPos.x < MovementControl.orthoSpaceXBounds.x
            || pPos.x > MovementControl.orthoSpaceXBounds.y
            || pPos.z < MovementControl.orthoSpaceZBounds.x
            || pPos.z > MovementControl.orthoSpaceZBounds.y)
            {
                Free();
                return;
            }
        }
        lastPos = myT.position;
        myT.position += myT.forward * speed * Time.deltaTime;
        if (target != null)
        {
            if (trackEndTime > Time.time)
            {
                Quaternion rotIdeal = Quaternion.LookRotation(target.position - myT.position);
                // Slerp takes maxAngularRot*deltaTime as a fraction of the remaining angle, not a
                // fixed turn rate. With 2 and a 0.016 s frame it closes 3.2% of the gap, so it
                // turns faster when far off course.
                myT.rotation = Quaternion.Slerp(myT.rotation, rotIdeal, maxAngularRot * Time.deltaTime);
            }
        }
        else if (isSidewinder)
        {
            // The phase advances faster for faster projectiles, and the turn rate swings between
            // -amp and +amp degrees per second.
            sinStep += speed*0.1f*Time.deltaTime;
            float rotSpeed = Mathf.Sin(sinStep*freq)*amp;
            myT.Rotate(Vector3.up, rotSpeed * Time.deltaTime, Space.World);
        }
    }

    protected override void OnFree()
    {
        base.OnFree();
        myT.parent = null;
    }
}
