/*
 * Sets up the save keys that the game stores through PolyPrefs, and also provides a reset of the
 * ship and upgrade keys for testing. Init runs its body only once per process, guarded by a static
 * flag. It first builds level data through LevelSelectCon, then gives each key a default through
 * CreateIfMissing, and ends with one Flush. TesterReset uses plain Set calls on the ship
 * availability, lastship and upgrade keys only. It leaves credits, stats, feature toggles and
 * secrets untouched and does not call Flush.
 */
using UnityEngine;

// GLOBAL game state storage, allowed to persist between scene transitions
// Remove PolyPrefs tags from game to reset everything!!

public class SteelData : MonoBehaviour {
	
	//////////////////////////////////////////////////////////////////////////////////////////////////// init
	
	private static bool inited = false; // safety prevent extra calls
									  
	/// <summary>
	/// GameStart.Awake calls this. The flag is static, so it stays set across scene loads, and
	/// returning to the title scene skips everything here.
	/// </summary>
	public static void Init(){
		if( inited ){return;} // safety
		// The flag is set before any work, so a nested call made while the body is still running
		// also returns at once.
		inited = true; // safety						  
		
		// Runs inside the same one-time guard, before any key below is seeded.
		LevelSelectCon.InitLevelData();
	
		// do not call these from LevelSetup.ResetPlayerUpgrades()!!!!
		PolyPrefs.CreateIfMissing("ship1-available", true );
		// Ships 2 and 3 start unavailable, which leaves ship 1, the lastship default, as the only
		// choice.
		PolyPrefs.CreateIfMissing("ship2-available", false);
		PolyPrefs.CreateIfMissing("ship3-available", false );
		
		PolyPrefs.CreateIfMissing("lastship", 1); // default ship is warhog
		
		// id: ship(ship id)-upgrade(item id)-level(level)
		PolyPrefs.CreateIfMissing("ship1-upgrade1-level1", true );
		// The upgrade grid covers 3 ships × 5 upgrades × 4 levels = 60 keys. For each ship only
		// upgrade1-level1 starts true. TesterReset writes the same 60 keys with the same values,
		// so a key added here needs a matching line there.
		PolyPrefs.CreateIfMissing("ship1-upgrade1-level2",false);
		PolyPrefs.CreateIfMissing("ship1-upgrade1-level3",false);
		PolyPrefs.CreateIfMissing("ship1-upgrade1-level4",false);  
		PolyPrefs.CreateIfMissing("ship1-upgrade2-level1",false); 
		PolyPrefs.CreateIfMissing("ship1-upgrade2-level2",false);
		PolyPrefs.CreateIfMissing("ship1-upgrade2-level3",false);
		PolyPrefs.CreateIfMissing("ship1-upgrade2-level4",false);  
		PolyPrefs.CreateIfMissing("ship1-upgrade3-level1",false); 
		PolyPrefs.CreateIfMissing("ship1-upgrade3-level2",false);
		PolyPrefs.CreateIfMissing("ship1-upgrade3-level3",false);
		PolyPrefs.CreateIfMissing("ship1-upgrade3-level4",false);  
		PolyPrefs.CreateIfMissing("ship1-upgrade4-level1",false); 
		PolyPrefs.CreateIfMissing("ship1-upgrade4-level2",false);
		PolyPrefs.CreateIfMissing("ship1-upgrade4-level3",false);
		PolyPrefs.CreateIfMissing("ship1-upgrade4-level4",false);  
		PolyPrefs.CreateIfMissing("ship1-upgrade5-level1",false); 
		PolyPrefs.CreateIfMissing("ship1-upgrade5-level2",false);
		PolyPrefs.CreateIfMissing("ship1-upgrade5-level3",false);
		PolyPrefs.CreateIfMissing("ship1-upgrade5-level4",false);
		
		// Same layout as ship 1: upgrade1-level1 is true and the other nineteen are false.
		PolyPrefs.CreateIfMissing("ship2-upgrade1-level1", true );
		PolyPrefs.CreateIfMissing("ship2-upgrade1-level2",false);
		PolyPrefs.CreateIfMissing("ship2-upgrade1-level3",false);
		PolyPrefs.CreateIfMissing("ship2-upgrade1-level4",false);  
		PolyPrefs.CreateIfMissing("ship2-upgrade2-level1",false); 
		PolyPrefs.CreateIfMissing("ship2-upgrade2-level2",false);
		PolyPrefs.CreateIfMissing("ship2-upgrade2-level3",false);
		PolyPrefs.CreateIfMissing("ship2-upgrade2-level4",false);  
		PolyPrefs.CreateIfMissing("ship2-upgrade3-level1",false); 
		PolyPrefs.CreateIfMissing("ship2-upgrade3-level2",false);
		PolyPrefs.CreateIfMissing("ship2-upgrade3-level3",false);
		PolyPrefs.CreateIfMissing("ship2-upgrade3-level4",false);  
		PolyPrefs.CreateIfMissing("ship2-upgrade4-level1",false); 
		PolyPrefs.CreateIfMissing("ship2-upgrade4-level2",false);
		PolyPrefs.CreateIfMissing("ship2-upgrade4-level3",false);
		PolyPrefs.CreateIfMissing("ship2-upgrade4-level4",false);  
		PolyPrefs.CreateIfMissing("ship2-upgrade5-level1",false); 
		PolyPrefs.CreateIfMissing("ship2-upgrade5-level2",false);
		PolyPrefs.CreateIfMissing("ship2-upgrade5-level3",false);
		PolyPrefs.CreateIfMissing("ship2-upgrade5-level4",false);
		
		// Ship 3 follows the same pattern and completes the 60-key grid.
		PolyPrefs.CreateIfMissing("ship3-upgrade1-level1", true );
		PolyPrefs.CreateIfMissing("ship3-upgrade1-level2",false);
		PolyPrefs.CreateIfMissing("ship3-upgrade1-level3",false);
		PolyPrefs.CreateIfMissing("ship3-upgrade1-level4",false);  
		PolyPrefs.CreateIfMissing("ship3-upgrade2-level1",false); 
		PolyPrefs.CreateIfMissing("ship3-upgrade2-level2",false);
		PolyPrefs.CreateIfMissing("ship3-upgrade2-level3",false);
		PolyPrefs.CreateIfMissing("ship3-upgrade2-level4",false);  
		PolyPrefs.CreateIfMissing("ship3-upgrade3-level1",false); 
		PolyPrefs.CreateIfMissing("ship3-upgrade3-level2",false);
		PolyPrefs.CreateIfMissing("ship3-upgrade3-level3",false);
		PolyPrefs.CreateIfMissing("ship3-upgrade3-level4",false);  
		PolyPrefs.CreateIfMissing("ship3-upgrade4-level1",false); 
		PolyPrefs.CreateIfMissing("ship3-upgrade4-level2",false);
		PolyPrefs.CreateIfMissing("ship3-upgrade4-level3",false);
		PolyPrefs.CreateIfMissing("ship3-upgrade4-level4",false);  
		PolyPrefs.CreateIfMissing("ship3-upgrade5-level1",false); 
		PolyPrefs.CreateIfMissing("ship3-upgrade5-level2",false);
		PolyPrefs.CreateIfMissing("ship3-upgrade5-level3",false);
		PolyPrefs.CreateIfMissing("ship3-upgrade5-level4",false);
		
		// debug options
		PolyPrefs.CreateIfMissing("feature-shadows", true );
		// Shadows, lighting and extra effects default to on, while environmental and post effects
		// default to off.
		PolyPrefs.CreateIfMissing("feature-lighting_effects", true );
		PolyPrefs.CreateIfMissing("feature-environmental", false );
		PolyPrefs.CreateIfMissing("feature-post_effects", false );
		// The 1.0f literal makes this a float value, unlike the bool defaults around it.
		PolyPrefs.CreateIfMissing("feature-particle_count", 1.0f );
		PolyPrefs.CreateIfMissing("feature-extra_effects", true );
		
		// basic save
		PolyPrefs.CreateIfMissing("credits", 0L ); // long
		// Deaths and wins default to int 0. Credits above and the damage and enemy counters below
		// use long 0L, so these keys are created with different numeric types.
		PolyPrefs.CreateIfMissing("player-deaths",0);
		PolyPrefs.CreateIfMissing("player-wins", 0);
		PolyPrefs.CreateIfMissing("damage-dealt", 0L);
		PolyPrefs.CreateIfMissing("damage-taken", 0L);
		PolyPrefs.CreateIfMissing("enemies-destroyed", 0L);
		
		// ANDROID
		PolyPrefs.CreateIfMissing("touch-enemies-destroyed", 0L );
		// touch-damage is an int, unlike the long touch-enemies-destroyed above it.
		PolyPrefs.CreateIfMissing("touch-damage", 0);
		
		// ads
		System.DateTime nextTime = System.DateTime.Now.AddMinutes(0);
		// Stored as the string from DateTime.ToString(), whose format follows the current culture.
		// Both keys receive the same value.
		PolyPrefs.CreateIfMissing("nextAdTime", nextTime.ToString() );
		PolyPrefs.CreateIfMissing("nextFbTime", nextTime.ToString() );
		
		// hangar
		PolyPrefs.CreateIfMissing("showHangarIntro", true );
		
		// achievements
		PolyPrefs.CreateIfMissing("showAchieveintro", true );
		
		// missions
		PolyPrefs.CreateIfMissing("showMissionIntro", true );
		
		// tester
		PolyPrefs.CreateIfMissing("death-count", 0 );
		
		// Seeds 50 flags, secret-1-1 through secret-10-5, since i runs from 1 to 10 and j from 1
		// to 5. For example, i = 3 and j = 2 give the key secret-3-2.
		for( int i = 1 ; i < 11 ; ++i ){
			for( int j = 1 ; j < 6 ; ++j ){
				PolyPrefs.CreateIfMissing( "secret-"+i+"-"+j, false );
			}
		}
		
		// firstload
		PolyPrefs.CreateIfMissing( "current-ship-health", 10 );
		PolyPrefs.CreateIfMissing( "next-health-tickup", "NONE" );
		PolyPrefs.CreateIfMissing( "firstLoad", true );
		PolyPrefs.CreateIfMissing( "levelLoadErrorCount", 0 );

		// write data
		PolyPrefs.Flush();
	}
	
	//////////////////////////////////////////////////////////////////////////////////////////////////// reset
	
	public static void TesterReset(){
		// Writes the same defaults as Init with Set calls, so current values are overwritten
		// rather than kept. Unlike Init it has no guard and can run any number of times.
		PolyPrefs.SetBool("ship1-available", true );
		PolyPrefs.SetBool("ship2-available", false);
		PolyPrefs.SetBool("ship3-available", false );
		
		// Puts the selection back on ship 1, the only ship left available above.
		PolyPrefs.SetInt("lastship", 1);
		
		// id: ship(ship id)-upgrade(type)-level(class)
		PolyPrefs.SetBool("ship1-upgrade1-level1", true );
		// Rewrites the 60-key upgrade grid with Init's values: per ship, only upgrade1-level1 is
		// true.
		PolyPrefs.SetBool("ship1-upgrade1-level2",false);
		PolyPrefs.SetBool("ship1-upgrade1-level3",false);
		PolyPrefs.SetBool("ship1-upgrade1-level4",false);  
		PolyPrefs.SetBool("ship1-upgrade2-level1",false); 
		PolyPrefs.SetBool("ship1-upgrade2-level2",false);
		PolyPrefs.SetBool("ship1-upgrade2-level3",false);
		PolyPrefs.SetBool("ship1-upgrade2-level4",false);  
		PolyPrefs.SetBool("ship1-upgrade3-level1",false); 
		PolyPrefs.SetBool("ship1-upgrade3-level2",false);
		PolyPrefs.SetBool("ship1-upgrade3-level3",false);
		PolyPrefs.SetBool("ship1-upgrade3-level4",false);  
		PolyPrefs.SetBool("ship1-upgrade4-level1",false); 
		PolyPrefs.SetBool("ship1-upgrade4-level2",false);
		PolyPrefs.SetBool("ship1-upgrade4-level3",false);
		PolyPrefs.SetBool("ship1-upgrade4-level4",false);  
		PolyPrefs.SetBool("ship1-upgrade5-level1",false); 
		PolyPrefs.SetBool("ship1-upgrade5-level2",false);
		PolyPrefs.SetBool("ship1-upgrade5-level3",false);
		PolyPrefs.SetBool("ship1-upgrade5-level4",false);
		
		// Ship 2 gets the same values as ship 1.
		PolyPrefs.SetBool("ship2-upgrade1-level1", true );
		PolyPrefs.SetBool("ship2-upgrade1-level2",false);
		PolyPrefs.SetBool("ship2-upgrade1-level3",false);
		PolyPrefs.SetBool("ship2-upgrade1-level4",false);  
		PolyPrefs.SetBool("ship2-upgrade2-level1",false); 
		PolyPrefs.SetBool("ship2-upgrade2-level2",false);
		PolyPrefs.SetBool("ship2-upgrade2-level3",false);
		PolyPrefs.SetBool("ship2-upgrade2-level4",false);  
		PolyPrefs.SetBool("ship2-upgrade3-level1",false); 
		PolyPrefs.SetBool("ship2-upgrade3-level2",false);
		PolyPrefs.SetBool("ship2-upgrade3-level3",false);
		PolyPrefs.SetBool("ship2-upgrade3-level4",false);  
		PolyPrefs.SetBool("ship2-upgrade4-level1",false); 
		PolyPrefs.SetBool("ship2-upgrade4-level2",false);
		PolyPrefs.SetBool("ship2-upgrade4-level3",false);
		PolyPrefs.SetBool("ship2-upgrade4-level4",false);  
		PolyPrefs.SetBool("ship2-upgrade5-level1",false); 
		PolyPrefs.SetBool("ship2-upgrade5-level2",false);
		PolyPrefs.SetBool("ship2-upgrade5-level3",false);
		PolyPrefs.SetBool("ship2-upgrade5-level4",false);
		
		// Ship 3 gets the same values, completing the grid.
		PolyPrefs.SetBool("ship3-upgrade1-level1", true );
		PolyPrefs.SetBool("ship3-upgrade1-level2",false);
		PolyPrefs.SetBool("ship3-upgrade1-level3",false);
		PolyPrefs.SetBool("ship3-upgrade1-level4",false);  
		PolyPrefs.SetBool("ship3-upgrade2-level1",false); 
		PolyPrefs.SetBool("ship3-upgrade2-level2",false);
		PolyPrefs.SetBool("ship3-upgrade2-level3",false);
		PolyPrefs.SetBool("ship3-upgrade2-level4",false);  
		PolyPrefs.SetBool("ship3-upgrade3-level1",false); 
		PolyPrefs.SetBool("ship3-upgrade3-level2",false);
		PolyPrefs.SetBool("ship3-upgrade3-level3",false);
		PolyPrefs.SetBool("ship3-upgrade3-level4",false);  
		PolyPrefs.SetBool("ship3-upgrade4-level1",false); 
		PolyPrefs.SetBool("ship3-upgrade4-level2",false);
		PolyPrefs.SetBool("ship3-upgrade4-level3",false);
		PolyPrefs.SetBool("ship3-upgrade4-level4",false);  
		PolyPrefs.SetBool("ship3-upgrade5-level1",false); 
		PolyPrefs.SetBool("ship3-upgrade5-level2",false);
		PolyPrefs.SetBool("ship3-upgrade5-level3",false);
		// No Flush is called here, unlike at the end of Init.
		PolyPrefs.SetBool("ship3-upgrade5-level4",false);
	}
}
