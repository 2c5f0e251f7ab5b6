/*
 * Sets up a level when the scene loads and then serves as the scene-wide hub for it. Awake resets
 * per-level stats in StaticData, loads graphics feature settings from prefs, activates and arms
 * the selected ship, fills the upgrade token pool and stores itself in a static singleton. The
 * static helpers below use that singleton for audio, HUD icons and death handling. Update waits
 * out a warm-up delay before showing the start button, and clicking it calls RunLevel, which
 * starts camera progression, position events and music. Death stops progression and fades in the
 * game-over screen after one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelSetup : MonoBehaviour, IGenericButton{
	//only used for showing the player stats
	[SerializeField]
	public int enemiesThisLevel;
	[SerializeField]
	public int touchEnemiesThisLevel;
	[SerializeField]
	public int levelIntID = 1;
	[SerializeField]
	public int levelMode = 1; //simple, normal, hard
	[SerializeField]
	private GameObject loadingScreen;
	[SerializeField]
	private GenericButtonInterface startLevelButton;
	[SerializeField]
	private Camera orthoCamera;
	[SerializeField]
	private GameObject hudRoot;
	[SerializeField]
	private GameObject initializingGo;
	
	[SerializeField]
	private Camera perspCameraGround;
	[SerializeField]
	private Camera perspCameraTop;
	[SerializeField]
	private CameraMoveController camProgressionController;
	[SerializeField]
	private PositionEventManager poeMan;
	[SerializeField]
	private TweenPosition camProgressionTweener;
	[SerializeField]
	private GameOverControl gameOverController;

	[SerializeField]
	private PolyColliderManager pcollisionManager;

	[SerializeField]
	private GameObject rootLevelObject;

	[SerializeField]
	private AudioSource musicASource;

	//ships
	[SerializeField]
	private ShipController a11ShipController;
	[SerializeField]
	private ShipController d13ShipController;
	[SerializeField]
	private ShipController n5ShipController;
	private ShipController curShipCon;

	[SerializeField]
	private MovementControl moveController;

	[SerializeField]
	private LinearProjectile[] defaultUpgradeTokens;

	[SerializeField]
	private Color[] shipSpaceLazerColors;//same order as ships

	[SerializeField]
	private AudioSource[] spaceLazerASources;//audio sources to use for sound

	//coin
	[SerializeField]
	private AudioSource[] coinPickupSources;//audio sources to use for sound
	/// <summary>
	/// Round-robin indices into the audio source arrays. They are static, so they keep their values
	/// across scene loads instead of resetting with each new LevelSetup.
	/// </summary>
	private static int curASource = 0;
	private static int curCoinASource = 0;

	[SerializeField]
	private UITweener powerUpTweener;
	[SerializeField]
	private UILabel coinLabel;
	
	[SerializeField]
	private AudioSource superPickupAS;
	[SerializeField]
	private AudioSource weaponBoostAS;
	[SerializeField]
	private UITweener superIconTweener;

	[SerializeField]
	private GenericButtonInterface superButton;

	[SerializeField]
	private AudioSource[] playerHitASources;
	[SerializeField]
	private AudioSource[] enemyHitASources;
	private static int curHitAsource = 0;
	private static int curEHitAsource = 0;

	[SerializeField]
	private AudioSource secretUnlockAS;

	[SerializeField]
	private NumberLabelController coinNLC;

	[SerializeField]
	private ShadowZone defaultLevelShadow;
	[SerializeField]
	private ShadowZone[] shadowZones;

	[SerializeField]
	private UnityEngine.ParticleSystem defaultSmallPS;
	[SerializeField]
	private UnityEngine.ParticleSystem defaultLargePS;

	/// <summary>
	/// Copied from the serialized particle systems at the end of Awake so other code can reach them
	/// without a LevelSetup reference. They are null until then.
	/// </summary>
	public static ParticleSystem shurikenSmall = null;
	public static ParticleSystem shurikenLarge = null;

	[SerializeField]
	private float warmUpTime = 2.0f;
	/// <summary>
	/// Infinity until Awake sets it to load time plus warmUpTime, so Update cannot react earlier.
	/// For example, Awake at 0.5 s with the default 2 s gives 2.5 s.
	/// </summary>
	private float warmupDone = Mathf.Infinity;

	public RotateOverTime DELETETHIS;

	FeatureSetting postEffectsSetting = new FeatureSetting();
	FeatureSetting lightEffectsSetting = new FeatureSetting();
	FeatureSetting shadowsSetting = new FeatureSetting();
	FeatureSetting extraEffectsSetting = new FeatureSetting();
	FeatureSetting environmentalSetting = new FeatureSetting();

	/// <summary>
	/// Assigned in Awake. Every static helper here except ResumeMusic dereferences it without a
	/// null check, so they must run after this object's Awake.
	/// </summary>
	public static LevelSetup levelSetupSingleton = null;

	/// <summary>
	/// Static pool, cleared in Awake and refilled there with 10 copies of the selected ship's
	/// upgrade token.
	/// </summary>
	public static Pool<LinearProjectile> upgradeTokenPool = new Pool<LinearProjectile>();

	void Awake(){
		// Sets the fixed physics step to ten seconds of game time, so FixedUpdate callbacks in the
		// scene run at most once per ten seconds.
		Time.fixedDeltaTime = 10.0f;
		SteelAchievements.InitAchievements();

		SteelData.Init();
		StaticData.curLevelSetup = this;
		Resources.UnloadUnusedAssets();
		Resources.UnloadUnusedAssets();
		Resources.UnloadUnusedAssets();

		StaticData.perspCameraGround = perspCameraGround;
		StaticData.orthoCamera = orthoCamera;
		StaticData.perspCameraTop = perspCameraTop;

		//reset stats here
		StaticData.currentLevelScore = 0;
		StaticData.damageCaused = 0;
		StaticData.damageTaken = 0;
		StaticData.enemiesDestroyed = 0;
		StaticData.touchEnemiesDestroyed = 0;
		StaticData.totalEnemies = enemiesThisLevel;
		StaticData.totalTouchEnemies = touchEnemiesThisLevel;
		StaticData.coinPickedUp = 0;
		StaticData.secretsFound = 0;
		StaticData.curLevelBeat = false;
		
		StaticData.totalTouchEnemyDamage = 0;

		StaticData.secretIDsFound.Clear();

		StaticData.canTakeDamage = true;
		// Player control is withheld while setup runs and handed back near the end of Awake.
		StaticData.playerHasControl = false;
		StaticData.curLevelInt = levelIntID;
		StaticData.curLevelMode = levelMode;

		// The static settings list is cleared first so a scene reload does not add duplicates.
		// Each of the five features is then added with its feature ID and the prefs key its
		// enabled flag is read from.
		FeatureControlBase.ClearSettings();
		postEffectsSetting.featureID = "post_effects";
		postEffectsSetting.prefsID = "feature-post_effects";
		postEffectsSetting.isEnabled = PolyPrefs.GetBool("feature-post_effects");
		FeatureControlBase.featureSettings.Add(postEffectsSetting);

		lightEffectsSetting.featureID = "lightEffects";
		lightEffectsSetting.prefsID = "feature-lighting_effects";
		lightEffectsSetting.isEnabled = PolyPrefs.GetBool("feature-lighting_effects");
		FeatureControlBase.featureSettings.Add(lightEffectsSetting);

		shadowsSetting.featureID = "shadows";
		shadowsSetting.prefsID = "feature-shadows";
		shadowsSetting.isEnabled = PolyPrefs.GetBool("feature-shadows");
		FeatureControlBase.featureSettings.Add(shadowsSetting);

		extraEffectsSetting.featureID = "extraEffects";
		extraEffectsSetting.prefsID = "feature-extra_effects";
		extraEffectsSetting.isEnabled = PolyPrefs.GetBool("feature-extra_effects");
		FeatureControlBase.featureSettings.Add(extraEffectsSetting);

		environmentalSetting.featureID = "environmental";
		environmentalSetting.prefsID = "feature-environmental";
		environmentalSetting.isEnabled = PolyPrefs.GetBool("feature-environmental");
		FeatureControlBase.featureSettings.Add(environmentalSetting);

		AdMobController.HideBanner();

		// The particle fraction from prefs is clamped to 0..1 before being stored; for example,
		// 1.4 becomes 1.0 and -0.2 becomes 0.0.
		float partFloat = PolyPrefs.GetFloat("feature-particle_count");

		if(partFloat < 0.0f){
			partFloat = 0.0f;
		}else if(partFloat > 1.0f){
			partFloat = 1.0f;
		}

		StaticData.particlePercent = partFloat;

		// Camera progression stays off until RunLevel, so the level does not scroll during
		// warm-up.
		camProgressionController.enabled = false;

		warmupDone = Time.time + warmUpTime;

		upgradeTokenPool.Clear();
		
		// Each recognised ship name becomes the moving ship, the current ship transform and the
		// weapon-stat target, and picks its own upgrade token (index 0, 1 or 2 for A11, N5 or
		// D13). For any other name none of this runs: curShipCon stays null and the pool stays
		// empty.
		if(StaticData.selectedShip == "A11"){
			moveController.shipController = a11ShipController;
			curShipCon = a11ShipController;
			StaticData.currentShipTransform = a11ShipController.translateContainer;

			a11ShipController.gameObject.SetActive(true);

			a11ShipController.SetWeaponLevel(StaticData.curWeaponLevel);
			a11ShipController.SetWeaponMods(StaticData.curWeaponROFmod,
			                                StaticData.curWeaponDmgMod,
			                                StaticData.curWeaponLifeMod);
			//create upgrade token pool here
			upgradeTokenPool.CreatePool(10,defaultUpgradeTokens[0],defaultUpgradeTokens[0].transform.parent);
		}else if(StaticData.selectedShip == "N5"){
			moveController.shipController = n5ShipController;
			curShipCon = n5ShipController;
			StaticData.currentShipTransform = n5ShipController.translateContainer;

			n5ShipController.gameObject.SetActive(true);

			n5ShipController.SetWeaponLevel(StaticData.curWeaponLevel);
			n5ShipController.SetWeaponMods(StaticData.curWeaponROFmod,
			                               StaticData.curWeaponDmgMod,
			                               StaticData.curWeaponLifeMod);
						
			upgradeTokenPool.CreatePool(10,defaultUpgradeTokens[1],defaultUpgradeTokens[1].transform.parent);

		}else if(StaticData.selectedShip == "D13"){
			moveController.shipController = d13ShipController;
			curShipCon = d13ShipController;
			StaticData.currentShipTransform = d13ShipController.translateContainer;

			d13ShipController.gameObject.SetActive(true);

			d13ShipController.SetWeaponLevel(StaticData.curWeaponLevel);
			d13ShipController.SetWeaponMods(StaticData.curWeaponROFmod,
			                                StaticData.curWeaponDmgMod,
			                                StaticData.curWeaponLifeMod);

			upgradeTokenPool.CreatePool(10,defaultUpgradeTokens[2],defaultUpgradeTokens[2].transform.parent);
		}

		StaticData.playerHasControl = true;

		levelSetupSingleton = this;

		// Both the super button and the start button report to ButtonClicked.
		superButton.RegisterReceiver(this);

		startLevelButton.RegisterReceiver(this);

		coinLabel.text = "0";

		shurikenSmall = defaultSmallPS;
		shurikenLarge = defaultLargePS;
	}

	/// <summary>
	/// Plays the next hit source and advances round-robin so overlapping hits use different
	/// sources. With three sources the order is 0, 1, 2, 0.
	/// </summary>
	public static void PlayPlayerHitAudio(){
		levelSetupSingleton.playerHitASources[curHitAsource].Play();
		curHitAsource = (curHitAsource + 1) % levelSetupSingleton.playerHitASources.Length;
	}

	public static void PlaySecretSound(){
		levelSetupSingleton.secretUnlockAS.Play();
	}

	public static void PlayEnemyHit(){
		levelSetupSingleton.enemyHitASources[curEHitAsource].Play();
		curEHitAsource = (curEHitAsource + 1) % levelSetupSingleton.enemyHitASources.Length;
	}

	public static void PauseMusic(){
		levelSetupSingleton.musicASource.Pause();
	}

	/// <summary>
	/// Unlike the other static helpers, this one tolerates a missing singleton.
	/// </summary>
	public static void ResumeMusic(){
		if(levelSetupSingleton != null){
			levelSetupSingleton.musicASource.Play();
		}
	}

	/// <summary>
	/// intValue 0 fires the current ship's super and 1 starts the level. Here any name other than
	/// A11 or N5 is treated as D13, whereas Awake activates no ship for an unknown name.
	/// </summary>
	public void ButtonClicked(GenericButtonInterface gbi){
		if(gbi.intValue == 0){
			if(StaticData.selectedShip == "A11"){
				a11ShipController.UseSuper();
			}else if(StaticData.selectedShip == "N5"){
				n5ShipController.UseSuper();
			}else{
				d13ShipController.UseSuper();
			}
		}else if(gbi.intValue == 1){
			RunLevel();
		}
	}

	/// <summary>
	/// Plays the next coin sound in rotation, counts the pickup in StaticData and advances the
	/// on-screen coin counter.
	/// </summary>
	public static void WorkCoinPickup(){
		levelSetupSingleton.coinPickupSources[curCoinASource].Play();
		curCoinASource = (curCoinASource + 1) % levelSetupSingleton.coinPickupSources.Length;

		StaticData.coinPickedUp++;

		levelSetupSingleton.coinNLC.Increment();//incriment the label controller
	}

	/// <summary>
	/// Showing restarts the icon tween from the beginning and enables the super button. Hiding
	/// plays the tween backward from its current point and disables the button.
	/// </summary>
	public static void ShowSuperIcon(bool val){
		if(val){
			levelSetupSingleton.superIconTweener.ResetToBeginning();
			levelSetupSingleton.superIconTweener.PlayForward();
			levelSetupSingleton.superPickupAS.Play();
			levelSetupSingleton.superButton.gameObject.SetActive(true);
		}else{
			levelSetupSingleton.superIconTweener.PlayReverse();
			levelSetupSingleton.superButton.gameObject.SetActive(false);
		}
	}

	public static void ShowPowerupIcon(){
		levelSetupSingleton.powerUpTweener.PlayForward();

		levelSetupSingleton.weaponBoostAS.Play();
	}

	/// <summary>
	/// The color index follows the ship order of shipSpaceLazerColors: A11 is 0, N5 is 1 and
	/// anything else is 2. The white default is overwritten on every branch.
	/// </summary>
	public static Color GetSpaceLazerColor(){
		Color retvc = Color.white;
		if(StaticData.selectedShip == "A11"){
			retvc = levelSetupSingleton.shipSpaceLazerColors[0];
		}else if(StaticData.selectedShip == "N5"){
			retvc = levelSetupSingleton.shipSpaceLazerColors[1];
		}else{
			retvc = levelSetupSingleton.shipSpaceLazerColors[2];
		}

		return retvc;
	}

	public static void PlaySpaceLazerSound(){
		levelSetupSingleton.spaceLazerASources[curASource].Play();
		curASource = (curASource + 1) % levelSetupSingleton.spaceLazerASources.Length;
		
	}

	/// <summary>
	/// Stops level progression and schedules the game-over screen, then increments the persisted
	/// death count and flushes prefs to store it.
	/// </summary>
	public static void RunDeath(){
		levelSetupSingleton.RunDeathInternal();

		PolyPrefs.SetInt("player-deaths", PolyPrefs.GetInt("player-deaths") + 1);
		PolyPrefs.Flush();
	}

	/// <summary>
	/// Disabling the camera controller, collision manager and progression tween freezes the level
	/// while WaitToShowGameOver waits one second.
	/// </summary>
	private void RunDeathInternal(){
		camProgressionController.enabled = false;
		pcollisionManager.enabled = false;
		camProgressionTweener.enabled = false;

		StartCoroutine(WaitToShowGameOver());
	}

	public static void DisableLevelS(){
		levelSetupSingleton.DisableLevel();
	}

	//these are called when the player has beat the level
	private void DisableLevel(){
		// Deactivating the root hides the whole level hierarchy.
		rootLevelObject.SetActive(false);
	}

	private IEnumerator WaitToShowGameOver(){
		yield return new WaitForSeconds(1.0f);
		gameOverController.FadeIn();
	}

	/// <summary>
	/// Runs each frame only until warm-up ends, then swaps the initializing indicator for the start
	/// button and disables itself.
	/// </summary>
	void Update(){
		if(warmupDone < Time.time){
			startLevelButton.gameObject.SetActive(true);
			initializingGo.SetActive(false);
			enabled = false;
		}
	}

	/// <summary>
	/// Returns the UI to its loading state: start button hidden, initializing indicator and loading
	/// screen shown, HUD hidden. It does not re-arm the warm-up check in Update.
	/// </summary>
	public static void ReloadLevel(){
		levelSetupSingleton.startLevelButton.gameObject.SetActive(false);
		levelSetupSingleton.initializingGo.SetActive(true);
		levelSetupSingleton.hudRoot.SetActive(false);

		levelSetupSingleton.loadingScreen.SetActive(true);
	}

	/// <summary>
	/// PositionEventManager disables itself in its Start, so enabling it here is what begins firing
	/// position events.
	/// </summary>
	public void RunLevel(){
		camProgressionController.enabled = true;

		musicASource.Play();

		poeMan.enabled = true;

		loadingScreen.SetActive(false);

		hudRoot.SetActive(true);
	}

	/// <summary>
	/// Relies on curShipCon, which Awake sets only for A11, N5 or D13.
	/// </summary>
	public static void TweenShipShadow(bool tweenIn){
		levelSetupSingleton.curShipCon.TweenShadow(tweenIn);
	}
}
