using UnityEngine;

public class AchievementGroupContainer : MonoBehaviour {
	
	public GameObject root;
	public UITable table;
	public UILabel groupLabel;
	
	public AchievementRenderer achievement; // no array... overhead more than necessary
}
