/*
 * Holds the UI parts and ID of one level entry, and passes itself to the level selector when
 * clicked.
 */
using UnityEngine;

public class LevelGroupCon : MonoBehaviour {
	
	public UILabel label;
	public GameObject glowObject;
	public UITweener rotTween;
	public GameObject lockSprite;
	public GameObject underConstruction;
	
	public GameObject updatedLabel;
	public GameObject newLabel;
	
	public int levelID;
	
	
	public LevelSelectCon levelman;
	/// <summary>
	/// NGUI sends OnClick when this object is clicked; levelman must be set, or this call throws.
	/// </summary>
	void OnClick(){
		levelman.LevelClicked(this);
	}

}
