/*
 * Shows the win screen: it takes control from the player, plays win music and fades the panel in.
 * It then plays the tweens, disables level objects and hands the picked-up coin count to the
 * footer. The back-to-hangar button plays a click and loads ship select after one second.
 */
using UnityEngine;
using System.Collections;

public class YouWinController : MonoBehaviour ,IGenericButton {
	
	[SerializeField]private AudioSource winMusicasource;
	
	[SerializeField]private UIPanel panel;
	[SerializeField]private GenericButtonInterface backToHangarButton;
	[SerializeField]private UITweener[] tweens;
	[SerializeField]private VicDeathFooterController footer;
	
	[SerializeField]public AudioSource clickSound;
	
	[SerializeField]private float fadeInTime = 2.0f;
	
	public void Awake(){
		backToHangarButton.RegisterReceiver(this);
	}
	
	// start from bottom of object
	public void FadeIn(){
		this.enabled = true;
		this.gameObject.SetActive(true);
		
		StaticData.playerHasControl = false; // holds until user clicks "continue"
		
		if( winMusicasource != null ){
			winMusicasource.Play();
		}
		
		this.panel.alpha = 0f;
		
		StartCoroutine( Fade() );
	}
	
	private IEnumerator Fade(){
		
		// Alpha rises by 0.1 per step, with each wait being a tenth of fadeInTime (0.2 seconds at
		// the default); it is then set to exactly 1.
		for( float i = 0 ;  i <= 1.0f ; i += 0.1f ){
			
			this.panel.alpha = i;
			
			yield return new WaitForSeconds( fadeInTime * 0.1f );
		}
		
		this.panel.alpha = 1f;
		RunPostLevel();
	}
	
	// sets us to the post level state
	private void RunPostLevel(){
		for( int i = 0; i < tweens.Length ; ++i ){
			tweens[i].PlayForward();
		}
		
		// disable level things
		LevelSetup.DisableLevelS();
		
		// hopefully helps solve memory probles after loading??
		Resources.UnloadUnusedAssets();
		
		footer.Run( StaticData.coinPickedUp );
	}
	
	public void ButtonClicked( GenericButtonInterface gbi ){
		clickSound.Play ();
		StartCoroutine( WaitLoadHangar() );
	}
	
	private IEnumerator WaitLoadHangar(){
		// The wait gives the click sound time to play before the scene changes.
		yield return new WaitForSeconds( 1.0f );
		Application.LoadLevel("shipselect");
	}
}
