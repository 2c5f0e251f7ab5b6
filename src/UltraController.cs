/*
 * Plays the selected ship's ultra finale, then a timed chain of scripted steps ending in the
 * victory screen. RunUltra blocks damage, shows the ship's ultra object and enables Update. Once
 * the show time passes, Update hides the ultras and runs the ship-specific steps, then the shared
 * after-ultra steps. Each step plays sounds, toggles objects, fires explosions, tweens and
 * animations, then waits its pauseTime. Scheduling uses timestamp fields that hold Infinity while
 * idle.
 */
using UnityEngine;
using System.Collections;

public class UltraController : MonoBehaviour {

	public GameObject A11Ultra;
	public AudioSource A11UltraSound;
	public GameObject N5Ultra;
	public AudioSource N5UltraSound;
	public GameObject D13Ultra;
	public AudioSource D13UltraSound;

	public YouWinController victoryScreen;

	public float a11ShowTime = 3.0f;
	public float n5ShowTime = 3.0f;
	public float d13ShowTime = 3.0f;

	/// <summary>
	/// Time at which the ultra display ends; Infinity means no ultra is showing.
	/// </summary>
	private float showOver = Mathf.Infinity;

	private float nextActionTime = Mathf.Infinity;

	/// <summary>
	/// Next time a ship-specific step is due. Setting it to 0 makes the first step run in the same
	/// frame.
	/// </summary>
	private float nextShipSpecificTime = Mathf.Infinity;
	
	//these are actions that need to be run in order after the initial explosions
	//these are too complicated to use PositionEvents with
	[System.Serializable]
	public class GoEnableAction{
		public GameObject go;
		public bool enableValue;
	}

	[System.Serializable]
	public class AnimationItem{
		public Animation anim;
		public AnimationClip clip;
	}

	[System.Serializable]
	public class AfterUltraAction{
		public GoEnableAction[] enableActions;
		public ExplosionController[] explosionControllers;
		public UITweener[] tweens;
		public AnimationItem[] animations;
		public AudioSource[] sounds;
		public float pauseTime;
	}

	public AfterUltraAction[] a11SpecificActions;
	public AfterUltraAction[] n5SpecificActions;
	public AfterUltraAction[] d13SpecificActions;
	private AfterUltraAction[] shipSpecificActions;

	public AfterUltraAction[] afterUltraActions;
	/// <summary>
	/// Indices of the next after-ultra step and the next ship-specific step.
	/// </summary>
	private int curAUA;
	private int curSSA;

	/// <summary>
	/// Initializes every explosion controller in the chosen ship's list and in the shared list up
	/// front, before any RunExplosion call in Update.
	/// </summary>
	public void Start(){
		if(StaticData.selectedShip == "A11"){
			shipSpecificActions = a11SpecificActions;
		}else if(StaticData.selectedShip == "N5"){
			shipSpecificActions = n5SpecificActions;
		}else if(StaticData.selectedShip == "D13"){
			shipSpecificActions = d13SpecificActions;
		}
		for(int i = 0; i < shipSpecificActions.Length; i++){
			for(int ii =0; ii < shipSpecificActions[i].explosionControllers.Length; ii++){
				shipSpecificActions[i].explosionControllers[ii].Init();
			}
		}

		for(int i = 0; i < afterUltraActions.Length; i++){
			for(int ii =0; ii < afterUltraActions[i].explosionControllers.Length; ii++){
				afterUltraActions[i].explosionControllers[ii].Init();
			}
		}
	}

	/// <summary>
	/// enabled is set last so Update starts polling. The show time depends on the ship and defaults
	/// to 3 s.
	/// </summary>
	public void RunUltra(){
		StaticData.canTakeDamage = false;
		if(StaticData.selectedShip == "A11"){
			A11Ultra.gameObject.SetActive(true);
			A11UltraSound.Play();
			showOver = Time.time + a11ShowTime;
		}else if(StaticData.selectedShip == "N5"){
			N5Ultra.gameObject.SetActive(true);
			N5UltraSound.Play();
			showOver = Time.time + n5ShowTime;
		}else if(StaticData.selectedShip == "D13"){
			D13Ultra.gameObject.SetActive(true);
			D13UltraSound.Play();
			showOver = Time.time + d13ShowTime;
		}
		enabled = true;
	}

	private void Update(){
		// When the show ends, the first non-empty stage is picked: ship-specific steps, else
		// after-ultra steps, else the victory screen straight away. A time of 0 is always due, so
		// the first step runs later in this same Update.
		if(showOver <= Time.time){
			A11Ultra.gameObject.SetActive(false);
			N5Ultra.gameObject.SetActive(false);
			D13Ultra.gameObject.SetActive(false);
			showOver = Mathf.Infinity;
			if(shipSpecificActions != null && shipSpecificActions.Length > 0){
				curSSA = 0;
				nextShipSpecificTime = 0;
			}else if(afterUltraActions != null && afterUltraActions.Length > 0){
				nextActionTime = 0;
				curAUA =0;
			}else{
				ShowVictoryScreen();
			}
		}

		// For example, at t=10 with pauseTimes 1 and 2, step 0 runs at 10 and step 1 at 11. At 13
		// the list is exhausted, and control passes to the after-ultra steps or the victory
		// screen.
		if(Time.time >= nextShipSpecificTime){//time to run the next ship specific action
			if(curSSA < shipSpecificActions.Length){
				for(int i =0; i < shipSpecificActions[curSSA].sounds.Length; i++){
					shipSpecificActions[curSSA].sounds[i].Play();
				}
				for(int i =0; i < shipSpecificActions[curSSA].enableActions.Length; i++){
					shipSpecificActions[curSSA].enableActions[i].go.SetActive(shipSpecificActions[curSSA].enableActions[i].enableValue);
				}
				for(int i =0; i < shipSpecificActions[curSSA].explosionControllers.Length; i++){
					shipSpecificActions[curSSA].explosionControllers[i].RunExplosion();
				}
				for(int i =0; i < shipSpecificActions[curSSA].tweens.Length; i++){
					shipSpecificActions[curSSA].tweens[i].PlayForward();
				}
				for(int i =0; i < shipSpecificActions[curSSA].animations.Length; i++){
					AnimationClip ac = shipSpecificActions[curSSA].animations[i].clip;
					shipSpecificActions[curSSA].animations[i].anim.Play(ac.name);
				}
				//set next action
				nextShipSpecificTime = Time.time + shipSpecificActions[curSSA].pauseTime;
				curSSA++;
			}else{
				nextShipSpecificTime = Mathf.Infinity;
				if(afterUltraActions != null && afterUltraActions.Length > 0){
					nextActionTime = 0.0f;
				}else{
					ShowVictoryScreen();
				}
			}
		}

		// The shared list uses the same step logic. When the ship-specific stage runs first,
		// curAUA is not reset but is still at its initial 0.
		if(Time.time >= nextActionTime){//time to run the next action
			//run it
			for(int i =0; i < afterUltraActions[curAUA].sounds.Length; i++){
				afterUltraActions[curAUA].sounds[i].Play();
			}
			for(int i =0; i < afterUltraActions[curAUA].enableActions.Length; i++){
				afterUltraActions[curAUA].enableActions[i].go.SetActive(afterUltraActions[curAUA].enableActions[i].enableValue);
			}
			for(int i =0; i < afterUltraActions[curAUA].explosionControllers.Length; i++){
				afterUltraActions[curAUA].explosionControllers[i].RunExplosion();
			}
			for(int i =0; i < afterUltraActions[curAUA].tweens.Length; i++){
				afterUltraActions[curAUA].tweens[i].PlayForward();
			}
			for(int i =0; i < afterUltraActions[curAUA].animations.Length; i++){
				AnimationClip ac = afterUltraActions[curAUA].animations[i].clip;
				afterUltraActions[curAUA].animations[i].anim.Play(ac.name);
			}
			//set next action
			nextActionTime = Time.time + afterUltraActions[curAUA].pauseTime;
			curAUA++;
			// After the last step the schedule is cleared, and a coroutine waits that step's
			// pauseTime before disabling this component and showing the victory screen.
			if(curAUA >= afterUltraActions.Length){//end of sequence
				//wait then show victory
				StartCoroutine(PauseForVictory(afterUltraActions[curAUA-1].pauseTime));
				nextActionTime = Mathf.Infinity;
			}
		}
	}

	private IEnumerator PauseForVictory(float time){
		yield return new WaitForSeconds(time);
		enabled = false;
		ShowVictoryScreen();
	}

	private void ShowVictoryScreen(){
		victoryScreen.FadeIn();
	}

	
}
