/*
 * Builds the achievements screen each time the object is enabled and responds to its buttons. The
 * Setup coroutine may first show a one-time intro box. It then destroys the rows from the previous
 * run and, for each achievement group, clones a template group container. Inside each container it
 * clones a template row per achievement, setting its icon, colour, progress bar and comparison
 * value, and adds the values of achieved entries into a shown total. Rows report clicks back here
 * to show a description. The close button and the intro box both route through ButtonClicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.PolyLib;

public class AchievementsController : MonoBehaviour,IGenericButton {

	/// <summary>
	/// Sum of value over achieved achievements, reset on each Setup and shown as the total score.
	/// </summary>
	private int curCount;
	public UITable groupsTable;
	public AchievementGroupContainer defaultGroupContainer;
	public AchievementDescCon descCon;
	public Sprite[] achvIcons;
	/// <summary>
	/// Clones made by the last Setup, kept so the next Setup can destroy them before rebuilding.
	/// </summary>
	List<AchievementRenderer> curRAs = new List<AchievementRenderer>();
	List<AchievementGroupContainer> curGroups = new List<AchievementGroupContainer>();
	/// <summary>
	/// Vector3.zero means the table's filled position has not been recorded yet.
	/// </summary>
	Vector3 firstTimeFilledPos = Vector3.zero;
	public GenericButtonInterface closeButton;
	public AudioSource closeASource;

	public Collider mainPanelCollider;
	public PolyGUINotificationBox achieveIntro;
	public UILabel totalAchieveScore;

	public IEnumerator Setup(){
		//if first time viewing achieves, put up an intro screen quickpop!!
		if (PolyPrefs.GetBool("showAchieveintro")){
			PolyPrefs.SetBool("showAchieveintro",false);
			PolyPrefs.Flush();
			
			achieveIntro.Show(this);
		}
		
		SteelAchievements.InitAchievements();
        // Without this cleanup, re-enabling the screen would stack duplicate rows.
        for (int i=0;i<curRAs.Count;i++)
        {
            Destroy(curRAs[i].gameObject);

        }

        curRAs.Clear();
        for (int i = 0; i < curGroups.Count; i++)
        {
            Destroy(curGroups[i].gameObject);
        }
        curGroups.Clear();
        // Unity defers Destroy to the end of the frame, so waiting lets the table reposition
        // without the removed children.
        yield return new WaitForSeconds(0.1f);
        groupsTable.Reposition();
		
		closeButton.RegisterReceiver(this);
        List<string> allGroups = SteelAchievements.GetUniqueGroups();
		curCount = 0;
        for (int g = 0; g < allGroups.Count; g++)
        {
			// Each clone copies the hidden template's parent, scale and position, and the tables
			// then lay the clones out.
			AchievementGroupContainer acg =(AchievementGroupContainer) Instantiate(defaultGroupContainer);
            acg.groupLabel.text=allGroups[g];
			acg.transform.parent=defaultGroupContainer.transform.parent;
			acg.transform.localScale=defaultGroupContainer.transform.localScale;
			acg.transform.position=defaultGroupContainer.transform.position;
			curGroups.Add(acg);
			List<SteelAchievements> achvs= SteelAchievements.GetAllInGrp(allGroups[g]);
			for (int a=0;a<achvs.Count;a++){
				AchievementRenderer tar=(AchievementRenderer) Instantiate(acg.achievement);
				tar.transform.parent=acg.achievement.transform.parent;
				tar.transform.localScale=acg.achievement.transform.localScale;
				tar.transform.position=acg.achievement.transform.position;
				tar.overlayLabel.text=achvs[a].iconOverlayText;
				curRAs.Add(tar);
				// Matches by sprite asset name, and the first match wins; if no name matches, the
				// template's sprite stays.
				for (int i=0;i<achvIcons.Length;i++){
					if (achvIcons[i].name==achvs[a].iconName){
						tar.unitySprite.sprite2D=achvIcons[i];
						
						break;
					}
				}
				if (achvs[a].Achieved()){
					tar.unitySprite.color=tar.achievedColor;
					curCount+=achvs[a].value;
				}
				else{
					tar.unitySprite.color=tar.notAchievedColor;
				}
				float prog=achvs[a].Progress();
				if (prog>=0){
					// Maps progress linearly onto the bar width: minFill 10, maxFill 110 and prog
					// 0.25 give (100*0.25)+10 = 35 and the label "25%"; negative progress hides
					// the bar's parent.
					tar.optProgBar.width=(int)((tar.maxFill-tar.minFill)*prog + tar.minFill);
					tar.optProgPercentLabel.text=((int)(prog*100)).ToString()+"%";
				}else{
					tar.optProgBar.transform.parent.gameObject.SetActive(false);
				}
				SteelAchievements achv=SteelAchievements.FindAchievement(achvs[a].achievementID);
				if (achv!=null){
					tar.SetCompareFillBarFromPct(achv.GetComparison());
					tar.SetComparePercentLabelFromPct(achv.GetComparison());
				}
				tar.optACon=this;
				tar.saReference=achvs[a];
                tar.gameObject.SetActive(true);
			}

			acg.gameObject.SetActive(true);
            acg.table.Reposition();
        }
		
		groupsTable.Reposition();
		if (firstTimeFilledPos == Vector3.zero){
			
			firstTimeFilledPos=groupsTable.transform.position;
		}
		
		// Keeps the panel collider off for 0.1 seconds right after building.
		mainPanelCollider.enabled=false;
        yield return new WaitForSeconds(0.1f);
		mainPanelCollider.enabled=true;
		totalAchieveScore.text="Total: "+curCount.ToString();

    }
	public void AchievementClicked(AchievementRenderer ar){
		// Passes the row's y position so the description panel can line up with the clicked row.
		descCon.ShowDescription(ar.saReference.value.ToString(),ar.saReference.description,ar.transform.position.y);
	}
	private void GameLevelResult(string json)
	{
		if (json == "error")
		{
			return;
		}
		
		List<object> serverlist = Utility.Json.Deserialize( json) as List<object>;
		Dictionary<string,object> map = serverlist[0] as Dictionary<string,object>;
		object tlist = string.Empty;
		map.TryGetValue("GameLevelStrId",out tlist);
		Debug.Log ("OUTLEVEL: "+tlist);
	}

	void OnEnable(){
		StartCoroutine(Setup());
	}
	public void ButtonClicked(GenericButtonInterface gbi){
		// The intro box's button carries "achieve_intro"; any other sender is treated as close,
		// and deactivating the object means the next enable rebuilds the list.
		if (gbi.strValue.Contains("achieve_intro")){
			//the notification box fires the click before its collider is unset
			StartCoroutine(EnableDisableScrollColl());
		}
		else{
			this.gameObject.SetActive(false);
			closeASource.Play();
		}
	}
	IEnumerator  EnableDisableScrollColl(){
		mainPanelCollider.enabled=false;
        yield return new WaitForSeconds(0.1f);
		mainPanelCollider.enabled=true;
	}
}
