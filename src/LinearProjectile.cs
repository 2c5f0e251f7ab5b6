/*
 * Moves a projectile in a straight line at a set speed each frame and frees it once it leaves the
 * orthographic play area. Init must run first because it caches the transform that the other
 * methods use. ShotData sets the direction and speed. The longer overload also sets penetration,
 * lifetime and facing, and reinitializes an optional enemy controller. An optional explosion is
 * reinitialized at each shot and runs on hit. Freeing detaches the projectile from its parent.
 */
using UnityEngine;

public class LinearProjectile : ProjectilBase
{
    [SerializeField] private ExplosionController optExplosionCon;

    [SerializeField] private EnemyBase optEnemyCon;

    protected Transform myt;

    [SerializeField]
    private float speed = 1;

    [SerializeField] protected bool removeOffScreen = true;

    Vector3 shotPath = Vector3.zero;

    public override void Init()
    {
        base.Init();
        if (optExplosionCon != null)
        {
            optExplosionCon.Init();
        }
        myt = transform;
    }

    public virtual void ShotData(Vector3 path, float speedi)
    {
        // This overload does not turn the transform to face the path.
        shotPath = path;
        speed = speedi;
        if (optExplosionCon != null)
        {
            optExplosionCon.Init();
        }
    }

    public virtual void ShotData(Vector3 path, float speedi, int penValue, float timeAlive)
    {
        penetrateValue = penValue;
        this.timeAlive = timeAlive;
        myt.forward = path;
        shotPath = path;
        speed = speedi;
        if (optExplosionCon != null)
        {
            optExplosionCon.Init();
        }
        if (optEnemyCon != null)
        {
            optEnemyCon.ReInit();
        }
    }

    protected override void ProjectileUpdate()
    {
        if (removeOffScreen)
        {
            Vector3 pPos = myt.position;
            if (pPos.x < MovementControl.orthoSpaceXBounds.x
            || pPos.x > MovementControl.orthoSpaceXBounds.y
            || pPos.z < MovementControl.orthoSpaceZBounds.x
            || pPos.z > MovementControl.orthoSpaceZBounds.y)
            {
                Free();
            }
        }
        // The path is not normalized, so its length scales the speed: a path of (0,0,2) at speed 3
        // over 0.1 s moves 0.6 units.
        Vector3 addPos = shotPath * speed * Time.deltaTime;
        myt.position += addPos;

    }

    protected override void Hit()
    {

        if (optExplosionCon != null)
        {
            // The explosion runs before the base hit handling.
            optExplosionCon.RunExplosion();
        }
        base.Hit();
    }

    protected override void OnFree()
    {
        base.OnFree();
        myt.parent = null;
        if (optEnemyCon != null)
        {
            optEnemyCon.ReInit();
        }
    }
}
