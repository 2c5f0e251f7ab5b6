/*
 * Drives the title screen. Awake sets up saved data, registers for the play button and requests
 * level and achievement data. After about fifty frames it plays every intro tween and both intro
 * sounds once, then starts the menu music half a second later. Clicking play plays a sound and
 * loads the ship select scene 0.75 seconds later.
 */
using UnityEngine;
using System.Collections;

public class GameStart : MonoBehaviour , IGenericButton {
	
	#region public
	
	public GenericButtonInterface playButton;
	public AudioSource playSound;
	public AudioClip persistMenuMusic;
	public AudioSource introSound;
	public AudioSource flashSound;
	
	public UITweener[] tweens;
	
	#endregion
	#region private
	
	private int frameCount=0;
	
	private bool introed=false;
	
	#endregion
	
	#region mono functions
	
	void Awake () {
		SteelData.Init();
		
		playButton.RegisterReceiver(this);
		
		LevelDataRequester.RequestLevelUpdate();				
		AchievementDataRequester.RequestAchievementData();
			
		frameCount = 0;
		introed = false;
	}
	
	void Update () {
		// Counts frames rather than time, and introed keeps this block to a single run.
		if( frameCount > 50 && !introed ){
			for( int i = 0; i < tweens.Length ; ++i ){
				tweens[i].PlayForward();
			}
			
			introSound.Play();
			flashSound.Play();
			
			StartCoroutine( WaitPlayPersistMusic() );
			
			introed = true;
		}
		++frameCount;
	}
	
	#endregion
	
	public void ButtonClicked( GenericButtonInterface gbi ){
		StartCoroutine( WaitLoadShipSelect() );
	}
	
	private IEnumerator WaitLoadShipSelect(){
		playSound.Play();
		yield return new WaitForSeconds( 0.75f );
		Application.LoadLevel("shipselect");
	}
	
	private IEnumerator WaitPlayPersistMusic(){
		yield return new WaitForSeconds( 0.5f );
		PolyPersistMusic.PlaySong( persistMenuMusic, true );
	}
}
