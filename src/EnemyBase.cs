/*
 * Runs one enemy's life. It wires its PolyColliders to report hits back to it, and turns each new
 * hit into damage against the shield first and then HP. On death it scores the kill, swaps death
 * visuals, runs explosions, drops coins or an upgrade token and notifies registered
 * IEnemyDestroyed receivers. Start must run before hits arrive, since it fills curHP and curShield
 * and registers the colliders. Update drives the weapons, hides the health bar after a delay and
 * re-enables colliders a few frames after ReInit. RunDeath is guarded by alreadyDied, so scoring
 * and drops happen once until ReInit clears the flag for reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using IEnum;

/// <summary>
/// Called from RunDeath in registration order, after the score has been added and drops have
/// spawned.
/// </summary>
public interface IEnemyDestroyed
{
    void EnemyDestroyed(EnemyBase enemyBase);
}

public class EnemyBase : MonoBehaviour, IPolyCollider
{
    public enum RENDERSPACE : int { ORTHO=1, PERSP = 2 }
    [SerializeField] protected RENDERSPACE renderSpace = RENDERSPACE.ORTHO;
    
    [SerializeField] protected int pointValue;
    
    [SerializeField] protected int hp;
    
    [SerializeField] protected int shield;
    
    /// <summary>
    /// Seconds the health bar stays visible after a hit; healthDisableTime holds the absolute
    /// Time.time deadline, and infinity means no hide is pending.
    /// </summary>
    [SerializeField] protected float healthBarDisableTime = 1;
    protected float healthDisableTime = float.PositiveInfinity;
    
    [SerializeField] protected int collideDamage;
    
    [SerializeField] protected UITweener[] optDamageTweens;
    
    [SerializeField] protected AudioSource optHitAudio;
    
    [SerializeField] protected PolyAnimMeshVColor[] hitVCAnims;
    protected Color[] origColors;
    
    [SerializeField] protected ExplosionController[] explosionControllers;
    
    [SerializeField] protected GameObject[] deathObjectsDisable;
    
    [SerializeField] protected GameObject[] deathObjectsEnable;
    
    [SerializeField] protected MonoBehaviour[] deathBehavioursDisable;
    
    [SerializeField] private WeaponControllerBase[] weapons;
    
    [SerializeField] private PolyCollider[] colliders;
    
    [SerializeField] protected bool countsAsKill = true;
    
    [SerializeField] protected int coinWorth;
    
    [SerializeField] protected float coinReleaseRadius;
    
    [SerializeField] protected float coinReleaseSpeed;
    
    [SerializeField] protected Animator optStopAnimator;
    
    [SerializeField] protected Transform optHealthBar;
    
    [SerializeField] protected AudioSource optLoopAudioSource;
    
    [SerializeField] protected bool superCanDestroy;
    
    [SerializeField] protected bool dropsWpnBoost;
    
    //used to check hits for damage
    int lastHitID = -143557;
    
    //raycast fields to compute shot location based off of rendering space
    Ray r;
    
    //health bar fields
    float healthStepSize;
    
    //dynamic coloring
    float hitColorTime = 0.1f;
    float removeHitColorTime = float.PositiveInfinity;
    
    //how much time to wait for an enemy to exit its object (assuring particles and whatnot still play)
    protected float runDeathTime = float.PositiveInfinity;
    
    //how much "randomness" to fit into the enemy killing off timings
    protected float randomDeathRunTime = 0.02f;
    
    //screen styles for computing health bar stretching
    protected int screenWidth;
    protected int screenHeight;
    
    //reference to have computations not have to just do a query in realtime
    protected Camera mainCam;
    
    //flag to determine if we should enable colliders in update after
    //a frame skip has elapsed
    int frameSkipEnableCol = -1;
    
    protected virtual void Start()
    {
        //ensures that the coin release radius has a fixed minimum value
        if (coinReleaseRadius < 0.5f){
            coinReleaseRadius = 0.5f;
        }
        //work in some small randomness to the timings of enemies through the level
        randomDeathRunTime += Random.RandomRange(-0.009f,0.009f);
        screenHeight = Screen.height;
        screenWidth = Screen.width;
        //quick cache to not have to do a MainCamera.main query each time we need to compute a position
        mainCam = Camera.main;
        // Start fills HP and shield from the serialized maximums here, and ReInit refills them the
        // same way.
        curHP = hp;
        curShield = shield;
        lastHitID = -1;
        r = new Ray();
        alreadyDied = false;
        // Each collider carries collideDamage as its intData and reports back through
        // CollisionEvent; receivers are registered before the colliders are initialised further
        // down.
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].intData = collideDamage;
            colliders[i].RegisterReceiver(this);   
        }
        if (optHealthBar != null)
        {
            // Bar height per hit point: a localScale.y of 1 and hp of 4 gives 0.25, so the bar
            // shrinks in equal steps as curHP falls. The bar starts hidden until the first damage.
            healthStepSize = optHealthBar.localScale.y / hp;
            optHealthBar.gameObject.SetActive(false);
        }
        //if the enemy has any loops of sound, play those after start
        if (optLoopAudioSource != null)
        {
            optLoopAudioSource.Play();
        }
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].Init();   
        }
        for (int i = 0; i < explosionControllers.Length; i++)
        {
            explosionControllers[i].Init();
        }
    }
    
    protected List<IEnemyDestroyed> destroyedReceiver = new List<IEnemyDestroyed>();
    
    /// <summary>
    /// Receivers accumulate and nothing here removes them, so registering the same object twice
    /// gives it two calls per death.
    /// </summary>
    public void RegisterDeathReceiver(IEnemyDestroyed ied)
    {
        destroyedReceiver.Add(ied);
    }
    
    /// <summary>
    /// RunDeath ignores repeat calls once alreadyDied is set, but OnKilled still runs on every call
    /// to Kill.
    /// </summary>
    public void Kill()
    {
        RunDeath();
        OnKilled();
    }
    
    protected virtual void OnKilled()
    { }
    
    //provides the updating for the dynamic behaviors of the enemy
    protected virtual void Update()
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].WeaponUpdate();   
        }
        
        // Only TakeDamage sets a finite deadline, and only when optHealthBar is present, so the
        // bar exists whenever this branch runs.
        if (healthDisableTime < Time.time)
        {
            optHealthBar.gameObject.SetActive(false);
            healthDisableTime = float.PositiveInfinity;
        }
        
        if (removeHitColorTime < Time.time)
        {
            removeHitColorTime = float.PositiveInfinity;
        }
        // After ReInit sets this to 0, the counter rises once per Update and the colliders come
        // back on the sixth frame (6 > 5); -1 then stops the counting.
        if (frameSkipEnableCol != -1)
        {
            frameSkipEnableCol++;
            if (frameSkipEnableCol > 5){
                for (int i = 0; i < colliders.Length; i++)
                {
                    colliders[i].gameObject.SetActive(true);
                }
                frameSkipEnableCol = -1;
            }
        }
    }
    
    /// <summary>
    /// Callback method for all of the polycollider components that are attached to the enemy
    /// </summary>
    /// <param name="pc">A polycolliders that helped to fire this callback.</param>
    public void CollisionEvent(PolyCollider pc)
    {
        //code for supers to instantly kill enemies
        if (pc.clayer == COLLISIONLAYER.SUPER)
        {
            // A super only kills enemies flagged superCanDestroy, and only while their screen
            // position lies within the screen height and between the horizontal play bounds.
            if (superCanDestroy)
            {
                //negative value on screenx
                Vector3 screenPos = Vector3.zero;
                if (renderSpace == RENDERSPACE.PERSP)
                {
                    screenPos = StaticData.perspCameraGround.WorldToScreenPoint(transform.position);
                }
                else{
                    screenPos = StaticData.orthoCamera.WorldToScreenPoint(transform.position);
                }
                if (screenPos.y >= 0 && screenPos.y <= Screen.height
                && screenPos.x >= StaticData.actualLeftScreenBounds.x
                && screenPos.x <= StaticData.actualRightScreenBounds.x)
                {
                    Kill();   
                }
            }
        }
    
        else
        {
            // intData2 identifies the hit source, so repeated callbacks from the same source deal
            // damage once. Only the last ID is kept, so two sources hitting in alternation each
            // deal damage again.
            if (pc.intData2 != lastHitID)
            {
                lastHitID = pc.intData2;
                WorkHit(pc.intData);
            }
        }
    }
    
    /// <summary>
    /// Overridable step between collision handling and TakeDamage, so subclasses can change or
    /// filter the damage.
    /// </summary>
    protected virtual void WorkHit(int dmg)
    {
        TakeDamage(dmg);
    }
    
    protected void TakeDamage(int dmg)
    {
        // While any shield remains, the whole hit goes to the shield and none spills into HP. With
        // shield 2 and a hit of 5, the shield drops to -3 and HP is untouched; the next hit
        // reaches HP. Shield hits play no hit feedback and add nothing to damageCaused.
        if (curShield <= 0){
            curHP -= dmg;
            if (optHealthBar != null){
                optHealthBar.gameObject.SetActive(true);
                Vector3 hbScale = optHealthBar.localScale;
                // With healthStepSize 0.25 and curHP 3 after one hit, the bar height becomes 0.75.
                hbScale.y = curHP*healthStepSize;
                optHealthBar.localScale = hbScale;
                // Each hit pushes the hide deadline forward, so the bar stays up while hits keep
                // landing.
                healthDisableTime = Time.time+healthBarDisableTime;
            }
            LevelSetup.PlayEnemyHit();
            StaticData.damageCaused+=dmg;
            for (int i = 0; i < hitVCAnims.Length; i++)
            {
                hitVCAnims[i].PlayForward();   
            }
            for (int i = 0; i < optDamageTweens.Length; i++)
            {
                optDamageTweens[i].ResetToBeginning();
                optDamageTweens[i].PlayForward();
            }
            
            if (optHitAudio != null)
            {
                optHitAudio.Play();
            }
            removeHitColorTime = Time.time + hitColorTime;
            
        }
        else{
            curShield -= dmg;
        }
        
        //run the death after we take the damage
        if (curHP <= 0)
        {
            if (optHealthBar != null){
                optHealthBar.gameObject.SetActive(false);
            }
            Kill();
        }
        
    }
    /// <summary>
    /// Fraction of starting HP left: curHP 3 of hp 4 gives 0.75. It goes negative after an
    /// overkilling hit.
    /// </summary>
    protected float HPPercentage()
    {
        return (float)curHP / hp;
    }
    
    #region Enemy Death Stuff
    
    //has the enemy already run death?  prevents double death animation
    protected bool alreadyDied;
    
    //used for enemies that use multiple hit points
    protected int curHP;
    protected int curShield;

    protected void RunDeath()
    {
        if (alreadyDied){
            return;
        }
        else{
            if (countsAsKill){
                StaticData.enemiesDestroyed++;
            }
            StaticData.currentLevelScore += pointValue;
            
            for (int i = 0; i < colliders.Length; i++)
            {
                // Deactivating the colliders stops further hits from reaching CollisionEvent;
                // ReInit brings them back only after the frame skip in Update.
                colliders[i].OnDisable();
                colliders[i].gameObject.SetActive(false);
            }
            
            alreadyDied = true;
            for (int i = 0; i < deathObjectsDisable.Length; i++)
            {
                deathObjectsDisable[i].SetActive(false);
            }
            
            
            for (int i = 0; i < deathObjectsEnable.Length; i++)
            {
                deathObjectsEnable[i].gameObject.SetActive(true);
            }
            for (int i = 0; i < explosionControllers.Length; i++)
            {
                explosionControllers[i].RunExplosion();
            }
            if (optStopAnimator){
                optStopAnimator.enabled = false;
            }
            for (int i = 0; i < deathBehavioursDisable.Length; i++)
            {
                deathBehavioursDisable[i].enabled = false;
            }
            // The enemy's screen position becomes a ray from the camera of the other render space.
            // That ray is intersected with StaticData.currentShipPlane, and the hit point is where
            // drops spawn.
            Vector3 downSpot = StaticData.perspCameraGround.WorldToScreenPoint(transform.position);
            if (renderSpace == RENDERSPACE.PERSP)
            {
                r.direction = StaticData.orthoCamera.transform.forward;
                r.origin = StaticData.orthoCamera.ScreenToWorldPoint(downSpot);
            }
            else{
                r.direction = StaticData.perspCameraGround.transform.forward;
                r.origin = StaticData.perspCameraGround.ScreenToWorldPoint(downSpot);
            }
            float t = 0;
            StaticData.currentShipPlane.Raycast(r, out t);
            Vector3 coinSpawnPoint = r.GetPoint(t);
            
            // Coins scatter on the horizontal plane, each in a random XZ direction at a distance
            // up to coinReleaseRadius. Each is launched toward the ship's current position at
            // coinReleaseSpeed; a coinWorth of 0 drops nothing.
            if (!dropsWpnBoost){
                for (int i = 0;i<coinWorth;i++)
                {
                    //spawn some coin
                    LinearProjectile cp = CoinManager.coinPool.Retrieve();
                    cp.transform.parent = CoinManager.origParent;
                    cp.SetDamage((int)EnumProjectileBehavior.COIN_DMG);
                    float releaseDist = Random.RandomRange(0, coinReleaseRadius);
                    Vector3 randomOffset = Vector3.zero;
                    randomOffset.x = Random.RandomRange(-1f, 1f);
                    randomOffset.y = 0;
                    randomOffset.z = Random.RandomRange(-1f, 1f);
                    cp.transform.position = coinSpawnPoint + (randomOffset.normalized*releaseDist);
                    Vector3 randomDir = StaticData.currentShipTransform.position - cp.transform.position;
                    cp.ShotData(randomDir.normalized, coinReleaseSpeed);
                }
            }
            else{
                // An enemy marked dropsWpnBoost drops one stationary upgrade token instead of
                // coins, offset in a random 3D direction.
                LinearProjectile cp = LevelSetup.upgradeTokenPool.Retrieve();
                cp.gameObject.SetActive(true);
                cp.SetDamage((int)EnumProjectileBehavior.UPGRADE_DMG);
                float releaseDist = Random.RandomRange(0, coinReleaseRadius);
                Vector3 randomOffset = Vector3.zero;
                randomOffset.x = Random.RandomRange(-1f, 1f);
                randomOffset.y = Random.RandomRange(-1f, 1f);
                randomOffset.z = Random.RandomRange(-1f, 1f);
                cp.transform.position = coinSpawnPoint + (randomOffset.normalized*releaseDist);
                cp.ShotData(Vector3.zero, 0);
            }
            
            for (int i = 0; i < destroyedReceiver.Count;i++)
            {
                destroyedReceiver[i].EnemyDestroyed(this);
            }
        }
    }
    
    /// <summary>
    /// Readies a pooled enemy for reuse. It reverses the death visuals, re-arms the explosions and
    /// refills HP and shield. The colliders come back through the frame counter in Update rather
    /// than at once.
    /// </summary>
    public void ReInit()
    {
        alreadyDied = false;
        frameSkipEnableCol = 0;
        for (int i = 0; i < deathObjectsDisable.Length; i++)
        {
            deathObjectsDisable[i].SetActive(true);
        }
        for (int i = 0; i < deathObjectsEnable.Length; i++)
        {
            deathObjectsEnable[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < deathBehavioursDisable.Length; i++)
        {
            deathBehavioursDisable[i].enabled = true;
        }
        for (int i = 0; i < explosionControllers.Length; i++)
        {
            explosionControllers[i].Init();
        }
        
        lastHitID = -1;
        curHP = hp;
        curShield = shield;
    }
    #endregion
}
