/*
 * Returns coroutines, which the caller must start, that fetch a path under serverURL and hand the
 * response text to the callback. On an error only a log line is written and the callback is not
 * called.
 */
using System;
using System.Collections;
using UnityEngine;

public static class WebServiceController {
	public static string serverURL = "http://localhost:8089/";

	public static IEnumerator GetGameLevels(Action<string> callback) {
		return Request("gamelevels", callback);
	}

	public static IEnumerator GetAchievements(Action<string> callback) {
		return Request("achievements", callback);
	}

	static IEnumerator Request(string path, Action<string> callback) {
		WWW www = new WWW(serverURL + path);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			callback(www.text);
		} else {
			Debug.LogError("Web service " + path + " failed: " + www.error);
		}
		www.Dispose();
	}
}
