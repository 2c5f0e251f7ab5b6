/*
 * Fetches per-achievement comparison percentages from the web service and stores them on matching
 * SteelAchievements. The first request creates a persistent object that survives scene loads to
 * run the coroutine. The callback skips rows lacking AchievementStrId or Percent, or whose id
 * matches no achievement, then flushes PolyPrefs once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.PolyLib;

public class AchievementDataRequester : MonoBehaviour {
	public static AchievementDataRequester singleton = null;

	public static void RequestAchievementData() {
		if (singleton == null) {
			GameObject obj = new GameObject();
			obj.name = "persistent AchievementDataRequester";
			GameObject.DontDestroyOnLoad(obj);
			singleton = obj.AddComponent<AchievementDataRequester>();
		}
		singleton.StartCoroutine(WebServiceController.GetAchievements(singleton.AchievementRequestCallback));
	}

	public void AchievementRequestCallback(string data) {
		List<object> rows = Utility.Json.Deserialize(data) as List<object>;
		if (rows == null) {
			Debug.LogError("Achievement data not readable");
			return;
		}
		for (int i = 0; i < rows.Count; i++) {
			Dictionary<string, object> row = rows[i] as Dictionary<string, object>;
			object id, percent;
			if (row == null || !row.TryGetValue("AchievementStrId", out id) || !row.TryGetValue("Percent", out percent)) {
				continue;
			}
			SteelAchievements ach = SteelAchievements.FindAchievement(id as string);
			if (ach != null) {
				// Convert.ToSingle accepts whichever numeric type the JSON reader produced.
				ach.SetComparison(Convert.ToSingle(percent));
			}
		}
		PolyPrefs.Flush();
	}
}
