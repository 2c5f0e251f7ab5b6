/*
 * On Awake, hands this level root to StaticData.RegisterSelfAndDeleteLast.
 */
using UnityEngine;

public class LevelRootObject : MonoBehaviour {
	public string levelID = string.Empty;

	void Awake() {
		StaticData.RegisterSelfAndDeleteLast(this);
	}
}
