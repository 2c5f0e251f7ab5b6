/*
 * Places a flak shell at a fixed spot and plays a warning ring for a chosen time.
 * NotificationOverTimeout then turns on its PerspToOrthoTrigger and runs the explosion. The shell
 * frees itself back to its pool when the explosion animation reports completion.
 */
using UnityEngine;
using IEnum;

public class FlakProjectile : ProjectilBase, IPolySpriteAnim
{
    public UITweener notificationRing;
    
    public ExplosionController expController;
    
    public PerspToOrthoTrigger perspToOrtho;
    
    public PolySpriteAnim explosionAnimation;
    
    Transform myT;
    
    public override void Init()
    {
        base.Init();
        expController.Init();
        myT = transform;
        explosionAnimation.RegisterReceiver(this);
    }
    
    /// <summary>
    /// The trigger stays inactive for the whole warning period.
    /// </summary>
    public void ShotData(Vector3 explosionLocation, int damagei, float notificationTime)
    {
        myT.position = explosionLocation;
        damage = damagei;
        expController.Init();
        SetDamage(damage);
        notificationRing.duration = notificationTime;
        notificationRing.ResetToBeginning();
        notificationRing.PlayForward();
        perspToOrtho.gameObject.SetActive(false);
    }
    
    public void NotificationOverTimeout()
    {
        perspToOrtho.gameObject.SetActive(true);
        expController.RunExplosion();
    }
    
    protected override void Hit()
    {
        perspToOrtho.gameObject.SetActive(false);
        base.Hit();
    }
    
    public void AnimationCompleted(PolySpriteAnim psa)
    {
        perspToOrtho.gameObject.SetActive(false);
        Free();
    }
}
