/*
 * A linear projectile whose trail grows along local z in proportion to the distance it travels, up
 * to maxScale. The trail is reset to zero length when the projectile is freed. After each reuse,
 * the first update only records the position, so the jump to the firing point is not counted.
 */
using UnityEngine;

public class LaserLinearProj : LinearProjectile
{

    float curStep = 0;

    public Transform trailToScale;

    bool frameWaited = false;

    public float maxScale = 2.0f;

    public float distScaleStep = 0.1f;


    Vector3 lastPos = Vector3.zero;
    Vector3 scToPass = Vector3.zero;

    protected override void ProjectileUpdate()
    {
        if (!frameWaited)
        {
            lastPos = myt.localPosition;
            frameWaited = true;
            return;
        }
        base.ProjectileUpdate();
        // Moving 5 units with distScaleStep 0.1 adds 0.5 to the trail's z scale. Once curStep
        // passes maxScale, the scale stops changing.
        curStep += (Vector3.Distance(myt.localPosition, lastPos) * distScaleStep);
        if (curStep <= maxScale)
        {
            scToPass.z = curStep;
            trailToScale.localScale = scToPass;
        }
        lastPos = myt.localPosition;
    }
    protected override void OnFree()
    {
        curStep = 0;
        scToPass.z = 0;
        trailToScale.localScale = scToPass;
        lastPos = myt.localPosition;
        frameWaited = false;
    }
    public override void Init()
    {
        base.Init();
        // The trail keeps its prefab x and y scale, and only z is driven.
        scToPass = trailToScale.localScale;
        lastPos = myt.localPosition;
        scToPass.z = 0;
    }
}
