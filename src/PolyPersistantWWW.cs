/*
 * Runs WWW downloads as coroutines on one hidden runner that is made on first use and kept across
 * scene loads, so a callback still arrives after the scene that asked for the download has been
 * unloaded.
 */
using System.Collections;
using UnityEngine;

public delegate void PolyPersistantWWWResult(string id, WWW www);

public class PolyPersistantWWW : MonoBehaviour {
	private static PolyPersistantWWW runner = null;

	public static void Download(string id, string url, PolyPersistantWWWResult callback) {
		if (runner == null) {
			GameObject obj = new GameObject();
			obj.name = "persistent PolyPersistantWWW";
			GameObject.DontDestroyOnLoad(obj);
			runner = obj.AddComponent<PolyPersistantWWW>();
		}
		runner.StartCoroutine(Run(id, url, callback));
	}

	static IEnumerator Run(string id, string url, PolyPersistantWWWResult callback) {
		WWW www = new WWW(url);
		yield return www;
		callback(id, www);
	}
}
