/*
 * Fires pooled homing projectiles. Awake prewarms a pool from a template projectile and records
 * the template's parent. Each Fire takes a projectile from the pool, reparents it, places it at
 * the screen start position and aims it along the barrel's flattened forward. It then gives the
 * projectile its lifetime, damage, speed, turn limit, tracking time, and either the ship transform
 * or no target.
 */
using UnityEngine;

public class HomingWeapon : WeaponControllerBase {
    [SerializeField] private HomingProjectile projectile;
    Transform origParent;
    Pool<HomingProjectile> pool = new Pool<HomingProjectile>();
    [SerializeField] private int preWarmCount = 10;

    [SerializeField] private float projectileSpeed = 1;

    [SerializeField] private float maxAngRot = 1;

    Transform target;
    [SerializeField] private bool targetIsPlayer = true;
    [SerializeField] private float maxTrackTime = float.PositiveInfinity;

    [SerializeField] private bool removeIfOffscreen = true;

    protected override void Awake()
    {
        base.Awake();
        // The template's parent is recorded so each retrieved projectile is placed under that same
        // parent.
        origParent = projectile.transform.parent;
        pool.CreatePool(preWarmCount, projectile, null);
    }

    public override void Fire()
    {
        base.Fire();
        HomingProjectile lpNew = pool.Retrieve();
        lpNew.transform.parent = origParent;

        if (targetIsPlayer)
        {
            target = StaticData.currentShipTransform;
        }
        else
        {
            // Clears any target kept from an earlier shot.
            target = null;
        }

        lpNew.SetTimeAlive(ammoLifeTime);
        lpNew.SetDamage(damage);
        lpNew.RemoveIfOffscreen(removeIfOffscreen);
        // determine start position
        Vector3 shotPosition = GetScreenStartPosition();
        lpNew.transform.position = shotPosition;
        Vector3 shotPath = barrelDirectionTransform.forward;
        // Zeroing y keeps the shot in the horizontal plane. The vector is not renormalized here,
        // so a tilted barrel gives a shorter path.
        shotPath.y = 0;
        lpNew.ShotData(shotPath, projectileSpeed, damage, target, maxAngRot, maxTrackTime); 
    }
}
