/*
 * Fills in an achievement's point value and description, moves this popup to the given y position
 * and shows it. A click on the popup hides it again.
 */
using UnityEngine;

public class AchievementDescCon : MonoBehaviour {
	
	public UILabel pointWorth;
	public UILabel description;
	
	public void ShowDescription( string worth, string desc, float yPos ){
		// generate showing
		pointWorth.text = worth;
		description.text = desc;
		Vector3 pos = this.transform.position;
		
		pos.y = yPos;
		
		this.transform.position = pos;
		
		// make self active
		this.gameObject.SetActive(true);
	}
	
	private void OnClick(){
		this.gameObject.SetActive(false);
	}
}
