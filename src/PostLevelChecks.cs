/*
 * Saves a finished level's results to prefs and returns the achievement check. Win or lose, coins,
 * damage and touch damage are added to stored totals, and found secret IDs are saved as true.
 */
using UnityEngine;
using System.Collections.Generic;

public class PostLevelChecks :  MonoBehaviour {

	public static List<SteelAchievements> RunPostLevel(bool victory){
		//run all main checks that may be changed
		//by running game code;
		SteelAchievements.InitAchievements();

		if(victory){
			// Both values are capped: level 3 mode 1 unlocks level-4-1 and level-3-2, while level
			// 8 stays 8 and mode 2 stays 2.
			int newLevel = StaticData.curLevelInt+1;
			if(newLevel >= 9){
				newLevel = 8;
			}
			int newMode = StaticData.curLevelMode+1;
			if(newMode >= 3){
				newMode = 2;
			}
			PolyPrefs.SetBool("level-"+(newLevel).ToString()+"-1-unlocked",true);
			PolyPrefs.SetBool("level-"+(StaticData.curLevelInt).ToString()+"-"+(newMode).ToString()+"-unlocked",true);
			PolyPrefs.SetInt("player-wins",PolyPrefs.GetInt("player-wins") + 1);
			StaticData.curLevelBeat = true;
		}else{
			StaticData.curLevelBeat = false;
		}

		PolyPrefs.SetLong("credits",PolyPrefs.GetLong("credits") + StaticData.coinPickedUp);
		PolyPrefs.SetLong("damage-dealt",PolyPrefs.GetLong("damage-dealt") + StaticData.damageCaused);

		PolyPrefs.SetInt("touch-damage",PolyPrefs.GetInt("touch-damage") + StaticData.totalTouchEnemyDamage);

		for(int i =0; i < StaticData.secretIDsFound.Count; i++){
			PolyPrefs.SetBool(StaticData.secretIDsFound[i],true);
		}

		PolyPrefs.Flush();

		return SteelAchievements.CheckAll();

	}

}
