/*
 * Holds static game state shared across scenes and scripts: the selected ship and weapon
 * modifiers, the current level number and mode, the loaded level roots, cameras and screen bounds,
 * and per-level statistics. The achievement checks read the per-level statistics to judge level
 * goals.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticData : MonoBehaviour {
	
	public static Plane currentShipPlane;
	public static string selectedShip = "A11";
	public static int curWeaponLevel = 2;
	public static float curWeaponROFmod = .3f;
	public static float curWeaponLifeMod = 1;
	public static int curWeaponDmgMod = 1;
	public static int curShipShield = 2220;
	public static int supportDamageMod = 3;
	public static int curShipHealth = 10;
	
	/// <summary>
	/// -1 matches none of the level IDs 1 to 8 used by the level achievements, so their checks fail
	/// until a level sets this.
	/// </summary>
	public static int curLevelInt = -1;
	public static int curLevelMode = 1; // normal 1 and challenge 2
	public static LevelSetup curLevelSetup = null;
	private static LevelRootObject lastLoadedLevel = null;
	private static LevelRootObject curLoadedLevel = null;
	
	
	/// <summary>
	/// Passes the previously registered root's GameObject to Destroy, then keeps that root as the
	/// last level and records cur as current. On the first call there is nothing to destroy, and
	/// the last level becomes null.
	/// </summary>
	public static void RegisterSelfAndDeleteLast(LevelRootObject cur) {
		if(curLoadedLevel != null) {
			Destroy(curLoadedLevel.gameObject);	
		}
		lastLoadedLevel = curLoadedLevel;
		curLoadedLevel = cur;
	}
	
	public static LevelRootObject GetCurrentLevelRoot() {
		return curLoadedLevel;	
	}
	
	public static LevelRootObject GetLastLevelRoot() {
		return lastLoadedLevel;
	}
	
	public static Transform currentShipTransform = null;
	
	//Handy cameras to have
	public static Camera perspCameraGround = null;
	public static Camera perspCameraTop = null;
	public static Camera orthoCamera = null;
	
	
	public static Vector3 actualLeftScreenBounds = Vector3.zero;
	public static Vector3 actualRightScreenBounds = Vector3.zero;
	
	public static Vector3 actualLeftScreenBoundsO = Vector3.zero;
	public static Vector3 actualRightScreenBoundsO = Vector3.zero;


//Tracking level details
	public static int currentLevelScore = 0;
	public static int damageCaused=0;
	/// <summary>
	/// LevelNoDamage and LevelKillAllNoDmg require this to be exactly 0 for the current level.
	/// </summary>
	public static int damageTaken = 0;
	public static int enemiesDestroyed = 0;
	/// <summary>
	/// LevelKillAll passes when enemiesDestroyed is at least this value, so a level with 0 enemies
	/// passes it with no kills.
	/// </summary>
	public static int totalEnemies = 0;
	public static int touchEnemiesDestroyed = 0;
	public static int totalTouchEnemies = 0;
	public static int coinPickedUp = 0;
	public static int secretsFound = 0;
	public static int totalTouchEnemyDamage = 0;
	
	public static bool canTakeDamage = true;
	public static List<string> secretIDsFound = new List<string>();
	
	/// <summary>
	/// Read by LevelBeatAchievement only when curLevelInt and curLevelMode match its level and
	/// mode.
	/// </summary>
	public static bool curLevelBeat = false;

	// Achievement stuff
	public static float secretHoverTime = 1.5f; // How long you stay in the secret to get it as found.
	
	// COIN VARS
	public static float coinTimeAlive = 6.9f;
	public static float coinMoveSpeed = .75f;


	// for controlling the player ship
	public static bool playerHasControl=true;


	// particle percentage
	public static float particlePercent = 1;
	
	public static LevelLoadScreen curLevelLoad=null;


}
