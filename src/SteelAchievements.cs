/*
 * Builds a fixed catalogue of achievements whose earned flag and a stored comparison value live in
 * PolyPrefs, under keys made from each achievementID. InitAchievements fills one shared static
 * list once, and each of the other public static methods calls it first if it has not run.
 * CheckAll and RunCheckOnGroup call Check on entries, which skips ones already earned and
 * otherwise runs the subclass's RunCheck. Entries that pass are marked as earned and returned as
 * newly earned. Counter subclasses compare saved totals with a threshold, while level subclasses
 * read StaticData's current-level statistics, so they only pass while those describe their own
 * level and mode.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class SteelAchievements {
	/// <summary>
	/// Filled by InitAchievements; its order is the order used by every query and check loop.
	/// </summary>
	protected static List<SteelAchievements> allAchievements = new List<SteelAchievements>();
	/// <summary>
	/// Guards InitAchievements so repeated calls do not add the catalogue to the list a second
	/// time.
	/// </summary>
	private static bool inited = false;
	/// <summary>
	/// Used as the suffix of the PolyPrefs keys, so two entries with the same ID would share one
	/// earned flag; FindAchievement returns the first match.
	/// </summary>
	public string achievementID = string.Empty;
	public string iconName = string.Empty;
	public string iconOverlayText = string.Empty;
	
	public string description = string.Empty;
	public string groupID = string.Empty;
	
	/// <summary>
	/// Reward or score weight shown with the achievement; nothing in these classes reads it.
	/// </summary>
	public int value = 1;
	public Color iconColor = Color.white;
	
	/// <summary>
	/// Creates the earned flag (false) and the comparison value (0) only where they are missing, so
	/// saved progress survives repeated initialisation.
	/// </summary>
	public virtual void Init() {
		PolyPrefs.CreateIfMissing("achievement-"+achievementID, false);
		PolyPrefs.CreateIfMissing("achievement-lastKnownCompare-"+achievementID, 0.0f);
	}
	
	/// <summary>
	/// Stores a float under the per-achievement comparison key; nothing in these classes reads it
	/// apart from GetComparison.
	/// </summary>
	public void SetComparison(float val) {
		PolyPrefs.SetFloat("achievement-lastKnownCompare-"+achievementID, val);
	}
	
	public float GetComparison() {
		return PolyPrefs.GetFloat("achievement-lastKnownCompare-"+achievementID);
	}
	
	
	
	/// <summary>
	/// Returns false for an achievement already earned, so callers only get true on the first time
	/// it passes; otherwise the subclass decides.
	/// </summary>
	public bool Check() {
		return PolyPrefs.GetBool("achievement-"+achievementID) ? false : RunCheck();
	}
	
	/// <summary>
	/// Tests whether the condition holds now; the caller marks the achievement when this returns
	/// true.
	/// </summary>
	protected abstract bool RunCheck();
	
	protected void MarkAsAchieved() {
		PolyPrefs.SetBool("achievement-"+achievementID, true);	
	}
	
	/// <summary>
	/// Reads the persisted flag, so the result reflects earlier sessions too.
	/// </summary>
	public virtual bool Achieved() {
		return PolyPrefs.GetBool("achievement-"+achievementID);
	}
	
/// <summary>
/// -1 means no measurable progress; only the credit, death, touch-damage and secrets subclasses
/// override it with a 0 to 1 fraction.
/// </summary>
public virtual float Progress() {
		return -1.0f;
}
		
	
	/// <summary>
	/// Produces 84 entries in total: 12 counter achievements (credits, deaths, touch damage, ship
	/// loadouts), then, for each of 8 levels, 4 achievements for each of 2 modes plus one secrets
	/// achievement (8 × (8 + 1) = 72).
	/// </summary>
	public static void InitAchievements() {
		if(inited) {
			return;
		}
		
		// Each counter entry is initialised right after it is set up, and again by the loop at the
		// end; CreateIfMissing leaves existing values alone.
		CreditAchievement coin1 = new CreditAchievement();
			coin1.creditCount = 10000;
			coin1.iconName = "coin-1";
			coin1.achievementID = "collect-10000";
			coin1.iconOverlayText = string.Empty;
			coin1.iconColor = Color.white;
			coin1.description = "Obtain 10,000 Credits";
			coin1.value = 150;
			coin1.groupID = "General";
			coin1.Init();
			allAchievements.Add(coin1);
		
		CreditAchievement coin2 = new CreditAchievement();
			coin2.creditCount = 100000;
			coin2.iconName = "coin-2";
			coin2.achievementID = "collect-100000";
			coin2.iconOverlayText = string.Empty;
			coin2.iconColor = Color.white;
			coin2.description = "Obtain 100,000 Credits";
			coin2.value = 350;
			coin2.groupID = "General";
			coin2.Init();
			allAchievements.Add(coin2);
		
		CreditAchievement coin3 = new CreditAchievement();
			coin3.creditCount = 1000000;
			coin3.iconName = "coin-3";
			coin3.achievementID = "collect-1M";
			coin3.iconOverlayText = string.Empty;
			coin3.iconColor = Color.white;
			coin3.description = "Obtain 1,000,000 Credits";
			coin3.value = 500;
			coin3.groupID = "General";
			coin3.Init();
			allAchievements.Add(coin3);
		
		DeathAchievement d1 = new DeathAchievement();
			d1.deathCount = 50;
			d1.iconName = "deaths-1";
			d1.achievementID = "50deaths";
			d1.iconOverlayText = string.Empty;
			d1.iconColor = Color.white;
			d1.description = "Die 50 times...achievement for beeing bad";
			d1.value = 10;
			d1.groupID = "General";
			d1.Init();
			allAchievements.Add(d1);
		
		DeathAchievement d2 = new DeathAchievement();
			d2.deathCount = 250;
			d2.iconName = "deaths-2";
			d2.achievementID = "250deaths";
			d2.iconOverlayText = string.Empty;
			d2.iconColor = Color.white;
			d2.description = "Die 250 times...you should avoid enemy bullets";
			d2.value = 50;
			d2.groupID = "General";
			d2.Init();
			allAchievements.Add(d2);
		
		DeathAchievement d3 = new DeathAchievement();
			d3.deathCount = 750;
			d3.iconName = "deaths-3";
			d3.achievementID = "750deaths";
			d3.iconOverlayText = string.Empty;
			d3.iconColor = Color.white;
			d3.description = "Die 750 times...well at least you are good at dying";
			d3.value = 250;
			d3.groupID = "General";
			d3.Init();
			allAchievements.Add(d3);
		
		TouchDamageAchievement t1 = new TouchDamageAchievement();
			t1.touchDamage = 500;
			t1.iconName = "touch-1";
			t1.achievementID = "touch500";
			t1.iconOverlayText = string.Empty;
			t1.iconColor = Color.white;
			t1.description = "Cause 500 points of damage to touch enemies, you left a fingerprint on your screen";
			t1.value = 150;
			t1.groupID = "General";
			t1.Init();
			allAchievements.Add(t1);
		
		TouchDamageAchievement t2 = new TouchDamageAchievement();
			t2.touchDamage = 1500;
			t2.iconName = "touch-2";
			t2.achievementID = "touch1500";
			t2.iconOverlayText = string.Empty;
			t2.iconColor = Color.white;
			t2.description = "Cause 1500 points of damage to touch enemies, the finger is strong with this one";
			t2.value = 275;
			t2.groupID = "General";
			t2.Init();
			allAchievements.Add(t2);
		
		TouchDamageAchievement t3 = new TouchDamageAchievement();
			t3.touchDamage = 5000;
			t3.iconName = "touch-3";
			t3.achievementID = "touch5000";
			t3.iconOverlayText = string.Empty;
			t3.iconColor = Color.white;
			t3.description = "Cause 5000 points of damage to touch enemies, I bet you are great at thumb wrestling";
			t3.value = 450;
			t3.groupID = "General";
			t3.Init();
			allAchievements.Add(t3);
		
		ShipLoadoutAchievement s1 = new ShipLoadoutAchievement();
			s1.shipCount = 1;
			s1.iconName = "fullloadout-1";
			s1.achievementID = "loadout-1";
			s1.iconOverlayText = string.Empty;
			s1.iconColor = Color.white;
			s1.description = "Fully upgrade 1 ship";
			s1.value = 500;
			s1.groupID = "General";
			s1.Init();
			allAchievements.Add(s1);
		
		ShipLoadoutAchievement s2 = new ShipLoadoutAchievement();
			s2.shipCount = 2;
			s2.iconName = "fullloadout-2";
			s2.achievementID = "loadout-2";
			s2.iconOverlayText = string.Empty;
			s2.iconColor = Color.white;
			s2.description = "Fully upgrade 2 ships";
			s2.value = 750;
			s2.groupID = "General";
			s2.Init();
			allAchievements.Add(s2);
		
		ShipLoadoutAchievement s3 = new ShipLoadoutAchievement();
			s3.shipCount = 3;
			s3.iconName = "fullloadout-3";
			s3.achievementID = "loadout-3";
			s3.iconOverlayText = string.Empty;
			s3.iconColor = Color.white;
			s3.description = "Fully upgrade 3 ships, elitest";
			s3.value = 1000;
			s3.groupID = "General";
			s3.Init();
			allAchievements.Add(s3);
		
		// j runs only over 1 and 2, matching StaticData.curLevelMode's normal and challenge
		// values, so the j == 1 and j == 2 branches below set the text and values.
		for(int i = 1; i <= 8; i++) {
			string levelIDStr = "L"+i.ToString();
			
			for(int j = 1; j <= 2; j++) {
				// For example, i = 3, j = 2 gives "level-3-2", so the beat achievement's ID is
				// "level-3-2-beat" and its overlay text is "L3".
				string basePartOfID = "level-"+i.ToString()+"-"+j.ToString();
				LevelBeatAchievement lBeat = new LevelBeatAchievement();
				LevelNoDamage lNoDmg = new LevelNoDamage();
				LevelKillAll lKillAll = new LevelKillAll();
				LevelKillAllNoDmg lKillAllNoDmg = new LevelKillAllNoDmg();
				
				lBeat.achievementID = basePartOfID+"-beat";
				lBeat.levelID = i;
				lBeat.modeID = j;
				
				lNoDmg.achievementID = basePartOfID+"-nodamage";
				lNoDmg.levelID = i;
				lNoDmg.modeID = j;
				
				lKillAll.achievementID = basePartOfID+"-killall";
				lKillAll.levelID = i;
				lKillAll.modeID = j;
				
				lKillAllNoDmg.achievementID = basePartOfID+"-killAllNoDmg";
				lKillAllNoDmg.levelID = i;
				lKillAllNoDmg.modeID = j;
				
				// Each of the four kinds goes into its own group across all levels and modes,
				// which is what GetUniqueGroups and RunCheckOnGroup work on.
				lBeat.groupID = "Level Completed";
				lNoDmg.groupID = "Untouchable";
				lKillAll.groupID = "Rampage";
				lKillAllNoDmg.groupID = "Godlike";
					if(j == 1) {//normal mode
					lBeat.iconName = "levelbeat-easy";
					lBeat.description = "Beat "+levelIDStr+" on normal difficulty";
					lBeat.value = 50;
					lNoDmg.iconName = "levelNoDmg-easy";
					lNoDmg.description = "Take no damage in "+levelIDStr+" on normal difficulty";
					lNoDmg.value = 75;
					lKillAll.iconName = "levelKillAll-easy";
					lKillAll.description = "Kill most enemies in "+levelIDStr+" on normal difficulty";
					lKillAll.value = 75;
					lKillAllNoDmg.iconName = "killAllNoDmg-easy";
					lKillAllNoDmg.description = "Beat "+levelIDStr+" on normal difficulty while taking do damage and destroying most enemies";
					lKillAllNoDmg.value = 155;
					} else if(j == 2) { //chalenge
					lBeat.iconName = "levelbeat-medium";
					lBeat.description = "Beat "+levelIDStr+" on challenge difficulty";
					lBeat.value = 400;
					lNoDmg.iconName = "levelNoDmg-medium";
					lNoDmg.description = "Take no damage in "+levelIDStr+" on challenge difficulty";
					lNoDmg.value = 600;
					lKillAll.iconName = "levelKillAll-medium";
					lKillAll.description = "Kill most enemies in "+levelIDStr+" on challenge difficulty";
					lKillAll.value = 600;
					lKillAllNoDmg.iconName = "killAllNoDmg-medium";
					lKillAllNoDmg.description = "Beat "+levelIDStr+" on challenge difficulty while taking do damage and destroying most enemies";
					lKillAllNoDmg.value = 1000;
					} else {// hard
					lBeat.iconName = "levelBeat-hard";
						lBeat.description = "Beat "+levelIDStr+" on hard difficulty";
						lBeat.value = 30;
					lNoDmg.iconName = "levelNoDmg-hard";
						lNoDmg.description = "Take no damage on "+levelIDStr+" on hard difficulty";
						lNoDmg.value = 30;
					lKillAll.iconName = "levelKillAll-hard";
						lKillAll.description = "Kill most enemies on "+levelIDStr+" on hard difficulty";
						lKillAll.value = 30;
					lKillAllNoDmg.iconName = "killAllNoDmg-hard";
						lKillAllNoDmg.description = "Beat "+levelIDStr+" on hard while taking do damage and destroying most enemies";
						lKillAllNoDmg.value = 500;
					}
				
				
				lBeat.iconOverlayText = levelIDStr;
				lNoDmg.iconOverlayText = levelIDStr;
				lKillAll.iconOverlayText = levelIDStr;
				lKillAllNoDmg.iconOverlayText = levelIDStr;
					
				lBeat.iconColor = Color.white;
				lNoDmg.iconColor = Color.white;
				lKillAll.iconColor = Color.white;
				lKillAllNoDmg.iconColor = Color.white;
					
				allAchievements.Add(lBeat);
				allAchievements.Add(lNoDmg);
				allAchievements.Add(lKillAll);
				allAchievements.Add(lKillAllNoDmg);
			}
			
			// One per level, not per mode, since the secret flags it reads carry no mode; e.g.
			// level 2 gets "level-2-findAllSecrets".
			LevelFindAllSecrets lFindAll = new LevelFindAllSecrets();
			lFindAll.achievementID = "level-"+i.ToString()+"-findAllSecrets";
			lFindAll.levelID = i;
			lFindAll.iconColor = Color.white;
			lFindAll.iconName = "levelFindAllSecrets";
			lFindAll.description = "Find all secrets on level "+i.ToString();
			lFindAll.iconOverlayText = levelIDStr;
			lFindAll.value = 120;
			lFindAll.groupID = "Treasure Hunter";
			allAchievements.Add(lFindAll);
		}
		
		
		//initialize all of them
		for(int i = 0; i < allAchievements.Count; i++) {
			// Level and secrets entries get their PolyPrefs keys here, because they were not
			// initialised when built.
			allAchievements[i].Init();	
		}
		
		// Flushes PolyPrefs after all the CreateIfMissing calls above.
		PolyPrefs.Flush();
		// Set only after the whole list is built.
		inited = true;
	}
	
	/// <summary>
	/// Returns only the achievements newly earned by this call; ones earned before are skipped by
	/// Check and left out.
	/// </summary>
	public static List<SteelAchievements> CheckAll() {
		if(!inited) {InitAchievements();}
		
		List<SteelAchievements> all = new List<SteelAchievements>();
		
		for(int i = 0; i < allAchievements.Count; i++) {
			if(allAchievements[i].Check()) {
				allAchievements[i].MarkAsAchieved();
				all.Add(allAchievements[i]);
			}
		}
		
		PolyPrefs.Flush();
		return all;
	}
	
	/// <summary>
	/// Lists earned achievements from the persisted flags without running any condition.
	/// </summary>
	public static List<SteelAchievements> AllAchieved() {
		if(!inited) {InitAchievements();}
		List<SteelAchievements> all = new List<SteelAchievements>();
		
		for(int i = 0; i < allAchievements.Count; i++) {
			if(allAchievements[i].Achieved()) {
				all.Add(allAchievements[i]);
			}
		}
		
		PolyPrefs.Flush();
		return all;
	}
	
	/// <summary>
	/// Exact, case-sensitive match on groupID; an unknown group gives an empty list.
	/// </summary>
	public static List<SteelAchievements> GetAllInGrp(string grpID) {
		if(!inited) {InitAchievements();}
		
		List<SteelAchievements> all = new List<SteelAchievements>();
		
		for(int i = 0; i < allAchievements.Count; i++) {
			if(allAchievements[i].groupID == grpID) {
				all.Add(allAchievements[i]);
			}
		}
		
		return all;
	}
	
	/// <summary>
	/// Keeps groups in order of first appearance: "General", then "Level Completed", "Untouchable",
	/// "Rampage", "Godlike", "Treasure Hunter".
	/// </summary>
	public static List<string> GetUniqueGroups() {
		if(!inited) {InitAchievements();}
		
		List<string> uniq = new List<string>();
		
		for(int i = 0; i < allAchievements.Count; i++) {
			bool found = false;
			for(int j = 0; j < uniq.Count; j++) {
				if(uniq[j] == allAchievements[i].groupID) {
					found = true;
					break;
				}
			}
			if(!found) {
				uniq.Add(allAchievements[i].groupID);
			}
		}
		
		return uniq;
	}
	
	/// <summary>
	/// Returns null when no entry has the given ID.
	/// </summary>
	public static SteelAchievements FindAchievement(string id) {
		if(!inited) {InitAchievements();}
		
		SteelAchievements res = null;
		
		for(int i = 0; i < allAchievements.Count; i++) {
			if(allAchievements[i].achievementID == id) {
				res = allAchievements[i];
				break;
			}
		}
		
		return res;
	}
	
	/// <summary>
	/// Like CheckAll but limited to one group, so a caller can check, say, only "Level Completed"
	/// at the end of a level.
	/// </summary>
	public static List<SteelAchievements> RunCheckOnGroup(string groupName) {
		if(!inited) {InitAchievements();}
		
		List<SteelAchievements> all = new List<SteelAchievements>();
		
		for(int i = 0; i < allAchievements.Count; i++) {
			if(allAchievements[i].groupID == groupName) {
				if(allAchievements[i].Check()) {
					allAchievements[i].MarkAsAchieved();
					all.Add(allAchievements[i]);
				}
			}
		}
		
		PolyPrefs.Flush();
		return all;
	}
	
	//Credits count
	public class CreditAchievement : SteelAchievements {
		public int creditCount;
		
		/// <summary>
		/// Credits are read as a long and compared with the int threshold.
		/// </summary>
		protected override bool RunCheck() {
			long credits = PolyPrefs.GetLong("credits");
			if(credits >= creditCount) {
				MarkAsAchieved();
				return true;
			} else {
				return false;	
			}
		}
		
		/// <summary>
		/// For example, 2,500 credits toward creditCount 10,000 gives 0.25; the value is capped at
		/// 1 until the flag is set.
		/// </summary>
		public override float Progress() {
			float o = 0.0f;
			
			if(Achieved()) {
				o = 1.0f;
			} else {
				long c = PolyPrefs.GetLong("credits");

				o = (float)c/(float)creditCount;
				if(o > 1) {
					o = 1;
				}
			}
			return o;
		}
	}
	
	//Death Count
	public class DeathAchievement : SteelAchievements {
		public int deathCount;
		
		/// <summary>
		/// Passes once the saved death total reaches deathCount, e.g. 50 deaths for "50deaths".
		/// </summary>
		protected override bool RunCheck() {
			int deaths = PolyPrefs.GetInt("player-deaths");
			if(deaths >= deathCount) {
				MarkAsAchieved();
				return true;
			} else {
				return false;	
			}
		}
		
		/// <summary>
		/// Same fraction as credits, using the saved death total: 100 of 250 gives 0.4.
		/// </summary>
		public override float Progress() {
			float o = 0.0f;
			
			if(Achieved()) {
				o = 1.0f;
			} else {
				int d = PolyPrefs.GetInt("player-deaths");
				o = (float)d/(float)deathCount;
				if(o > 1) {
					o = 1;
				}
				
			}
			return o;
		}
	}
	
	public class TouchDamageAchievement : SteelAchievements {
		public int touchDamage;
		
		/// <summary>
		/// Compares the saved total of touch damage with the touchDamage threshold.
		/// </summary>
		protected override bool RunCheck() {
			int damage = PolyPrefs.GetInt("touch-damage");
			if(damage >= touchDamage) {
				MarkAsAchieved();
				return true;
			} else {
				return false;	
			}
		}
		
		/// <summary>
		/// For example, 1,200 damage toward 1,500 gives 0.8.
		/// </summary>
		public override float Progress() {
			float o = 0.0f;
			
			if(Achieved()) {
				o = 1.0f;
			} else {
				int d = PolyPrefs.GetInt("touch-damage");
				o = (float)d/(float)touchDamage;
				if(o > 1) {
					o = 1;
				}
				
			}
			return o;
		}
	}
	
	public class ShipLoadoutAchievement : SteelAchievements {
		public int shipCount;
		
		/// <summary>
		/// Counts ships 1 to 3 whose 5 upgrades each have all 4 levels set, which is 20 flags per
		/// ship.
		/// </summary>
		protected override bool RunCheck() {
			int shipsFullyLoaded = 0;
			
			//Go through all ships
			for(int i = 1; i <= 3; i++) { //3 = count of ships
				bool shipIsFull = true;
				//go through all upgrades
				for(int j = 1; j <= 5; j++) {//5 = count of mixins
					for(int k = 1; k <= 4; k++) { //4 = count of levels for mixins
						// Keys look like "ship2-upgrade4-level3"; the first missing flag marks the
						// ship as not full and ends the search for that ship.
						if(!PolyPrefs.GetBool("ship"+i.ToString()+"-upgrade"+j.ToString()+"-level"+k.ToString())) {
							shipIsFull= false;	
							break;
						}
					}
					if(!shipIsFull) {
						break;
					}
				}
				if(shipIsFull) {
					shipsFullyLoaded++;	
				}
			}
			
			// For shipCount 2, any two of the three ships being full is enough.
			if(shipsFullyLoaded >= shipCount) {
				MarkAsAchieved();
				return true;
			} else {
				return false;
			}
		}
	}
	
	
	
	public class LevelBeatAchievement : SteelAchievements {
		public int levelID;
		public int modeID;
		protected override bool RunCheck() {
			
			// Both the level number and the mode must match the level just tracked in StaticData;
			// other levels always fail here.
			if(StaticData.curLevelInt == levelID && StaticData.curLevelMode == modeID) {
				if(StaticData.curLevelBeat) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
			
		}
	}
	
	public class LevelNoDamage : SteelAchievements {
		public int levelID;
		public int modeID;
		protected override bool RunCheck() {
			
			// Zero damage means none recorded in StaticData.damageTaken during the tracked level.
			if(StaticData.curLevelInt == levelID && StaticData.curLevelMode == modeID) {
				if(StaticData.damageTaken == 0) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
			
		}	
	}
	
	public class LevelKillAll : SteelAchievements {
		public int levelID;
		public int modeID;
		protected override bool RunCheck() {
			
			if(StaticData.curLevelInt == levelID && StaticData.curLevelMode == modeID) {
				// Kills may exceed the total without failing, because the test is <= rather than
				// equality.
				if(StaticData.totalEnemies <= StaticData.enemiesDestroyed) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
			
		}	
	}
	
	public class LevelKillAllNoDmg : SteelAchievements {
		public int levelID;
		public int modeID;
		protected override bool RunCheck() {
			
			if(StaticData.curLevelInt == levelID && StaticData.curLevelMode == modeID) {
				// Needs both the LevelKillAll and the LevelNoDamage conditions in the same run.
				if(StaticData.totalEnemies <= StaticData.enemiesDestroyed && StaticData.damageTaken == 0) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
			
		}	
	}
	
	public class LevelFindAllSecrets : SteelAchievements {
		public int levelID = 1;
		
		/// <summary>
		/// Reads the flags "secret-&lt;level&gt;-1" to "secret-&lt;level&gt;-5" from PolyPrefs,
		/// unlike the other level checks, so it can pass outside the level itself.
		/// </summary>
		protected override bool RunCheck() {
					
			int normalCount = 0;
			for(int i = 1; i <= 5; i++) {
				if(PolyPrefs.GetBool("secret-"+levelID.ToString()+"-"+i.ToString())) {
					normalCount++;
				}
			}
			
			// All five secret flags must be set; four found fails.
			if(normalCount >= 5) {
				return true;
			} else {
				return false;
			}	
		}
		
		public override float Progress() {
			if(Achieved()) {
				return 1.0f;
			} else {
				int normalCount = 0;
				for(int i = 1; i <= 5; i++) {
					if(PolyPrefs.GetBool("secret-"+levelID.ToString()+"-"+i.ToString())) {
						normalCount++;
					}
				}
				
				// For example, 3 of 5 secrets found gives 0.6.
				return (float)normalCount/5.0f;
			}
		}
	}
}
