/*
 * Holds the widgets for one achievement entry, turns a 0–1 fraction into a bar width and percent
 * text, and passes clicks on to an optional controller.
 */
using UnityEngine;

public class AchievementRenderer : MonoBehaviour {
	
	public GameObject root;
	
	public UISprite sprite;
	public UI2DSprite unitySprite;
	public UILabel overlayLabel;
	public UISprite compareFillBar;
	
	public UISprite optProgBar; // required to reset progress tracking
	
	public SteelAchievements saReference;
	
	public UILabel comparePercentLabel;
	public UILabel optProgPercentLabel; // required to show progress percent
	
	public Color achievedColor = Color.white;
	public Color notAchievedColor = Color.grey;
	
	public float minFill = 12;	 
	public float maxFill = 64;
	
	public AchievementsController optACon;
	
	public void SetCompareFillBarFromPct( float pct ){
		// Linear map from pct to width: with the default 12 and 64, pct 0.5 gives 12 + 52 * 0.5 =
		// 38.
		float result = minFill + (maxFill - minFill) * pct;
		
		compareFillBar.width = (int)result;
	}
	
	// precon: 0.0 < pct < 1.0
	public void SetComparePercentLabelFromPct( float pct ){
		// The int cast truncates, so 0.999 shows as 99 %.
		comparePercentLabel.text = ((int)(pct*100)).ToString() + " %";
	}
	
	public void OnClick(){
		if( optACon != null ){
			optACon.AchievementClicked( this );
		}
	}
}
