/*
 * Moves a pooled projectile toward the ship's current position each frame at a fixed speed, and
 * frees it once it leaves the orthographic play bounds. Its shot direction and speed are not used.
 */
using UnityEngine;

public class CoinProjectile : LinearProjectile
{
    Transform ship;
    public RotateOverTime rot;
    
    public override void Init()
    {
        base.Init();
        // The ship transform is read once here, so Init must run before any update, and a later
        // change to the current ship is not followed.
        ship = StaticData.currentShipTransform;
        rot.Init();
    }
    
    public override void ShotData(Vector3 path, float speedi)
    {
        // Both overloads ignore every argument and only set the lifetime from the shared coin
        // setting.
        SetTimeAlive(StaticData.coinTimeAlive);
    }
    
    public void ShotData(Vector3 path, float speedi, int penValue, float timeAlive)
    {
        SetTimeAlive(StaticData.coinTimeAlive);
    }
    
    protected override void ProjectileUpdate()
    {
        Vector3 pPos = myt.position;
        if (removeOffScreen){
            if (pPos.x < MovementControl.orthoSpaceXBounds.x
            || pPos.x > MovementControl.orthoSpaceXBounds.y
            || pPos.z < MovementControl.orthoSpaceZBounds.x
            || pPos.z > MovementControl.orthoSpaceZBounds.y){
                Free();
            }
        }
        // Normalizing keeps the speed constant at any distance: with coinMoveSpeed 5 and a 0.02 s
        // frame, the coin moves 0.1 units toward the ship.
        myt.position += ((ship.position - myt.position).normalized)*StaticData.coinMoveSpeed*Time.deltaTime;
    }
    
    protected override void OnFree()
    {
        base.OnFree();
        myt.parent = null;
    }
}
