/*
 * Runs the game-over screen: FadeIn shows the panel and counts a death, and Fade raises the
 * panel's alpha and then calls Play. Play starts a ten-step countdown, and Update advances it. The
 * yes and no buttons report to ButtonClicked, which reloads the current level or returns to ship
 * selection. If the countdown reaches zero first, the buttons are hidden and scene 0 is loaded.
 * nextCount stays at infinity while no countdown should tick.
 */
using UnityEngine;
using System.Collections;

public class GameOverControl : MonoBehaviour, IGenericButton {
	[SerializeField] UILabel countdownLabel;
	[SerializeField] AudioSource asource;
	[SerializeField] AudioClip[] countDownSounds;
	[SerializeField] float timeBetweenCounts = 1f;
	float nextCount = Mathf.Infinity;
	int curCountDown = 10;

	[SerializeField] GenericButtonInterface yesButton;
	[SerializeField] GenericButtonInterface noButton;
	[SerializeField] UIPanel panel;
	[SerializeField] float fadeInTime = 2f;

	[SerializeField] VicDeathFooterController footer;
	[SerializeField] Animation anim;

	[SerializeField] AudioSource menuSounds;

	void Awake() {
		yesButton.RegisterReceiver(this);
		noButton.RegisterReceiver(this);
	}

	float pausedNextCount;
	float pausedTimeScale;

	/// <summary>
	/// A button with intValue 0 restarts the same level; any other value loads the hangar scene.
	/// </summary>
	public void ButtonClicked(GenericButtonInterface gbi) {
		menuSounds.Play();
		if(gbi.intValue == 0) {
			asource.Stop();
			LevelSetup.ReloadLevel();
			panel.alpha = 0f;
			StartCoroutine(WaitLoadThisLevel());
		} else {
			StartCoroutine(WaitLoadHangar());
		}

		AdMobController.HideBanner();
	}

	IEnumerator WaitLoadHangar() {
		yield return new WaitForSeconds(1.0f);
		Application.LoadLevel("shipselect");
	}

	public void FadeIn(){
		enabled = true;
		gameObject.SetActive(true);
		panel.alpha = 0f;
		StartCoroutine(Fade());

		PolyPrefs.SetInt("death-count", PolyPrefs.GetInt("death-count") + 1);
		PolyPrefs.Flush();
	}



	/// <summary>
	/// Must run before ResumeCountdown, which restores the stored tick time and time scale; with no
	/// earlier pause, both stored fields are still 0, so the time scale would become 0.
	/// </summary>
	public void PauseCountdown() {
		pausedNextCount = nextCount;
		nextCount = Mathf.Infinity;
		pausedTimeScale = Time.timeScale;
		Time.timeScale = 0f;
		asource.Pause();
	}

	public void ResumeCountdown() {
		nextCount = pausedNextCount;
		Time.timeScale = pausedTimeScale;
		asource.Play();
	}

	/// <summary>
	/// Alpha rises by 0.1 every 0.1 seconds of scaled time, so a time scale of 0 also halts the
	/// fade.
	/// </summary>
	IEnumerator Fade() {
		float progress = 0f;
		while(progress <= 1f) {
			panel.alpha = progress;
			yield return new WaitForSeconds(0.1f);
			progress += 0.1f;
		}
		panel.alpha = 1f;
		Play();
	}

	IEnumerator WaitLoadThisLevel() {
		AdMobController.HideBanner();
		yield return new WaitForSeconds(0.5f + 0.75f);
		Application.LoadLevel("level-" + LevelSetup.levelSetupSingleton.levelIntID.ToString() + "-" + LevelSetup.levelSetupSingleton.levelMode.ToString());
	}

	/// <summary>
	/// Shows 10 and decrements at once, so the first Update tick shows 9. Ticks continue down to 1,
	/// and the next tick takes the zero branch.
	/// </summary>
	public void Play() {
		AdMobController.ShowBanner("bottom");
		nextCount = Time.time + timeBetweenCounts;
		curCountDown = 10;
		countdownLabel.text = curCountDown.ToString();
		LevelSetup.DisableLevelS();
		Resources.UnloadUnusedAssets();
		asource.Play();
		curCountDown--;

		footer.Run(StaticData.coinPickedUp);
	}

	void Update() {
		if(nextCount < Time.time) {
			if(curCountDown <= 0) {
				enabled = false;
				nextCount = Mathf.Infinity;
				countdownLabel.text = "0";
				yesButton.gameObject.SetActive(false);
				noButton.gameObject.SetActive(false);
				StartCoroutine(GoBackToLevelSelect());
			} else {
				countdownLabel.text = curCountDown.ToString();
				curCountDown--;
				nextCount = Time.time + timeBetweenCounts;
			}
		}
	}

	IEnumerator GoBackToLevelSelect(){
		AdMobController.HideBanner();
		yield return new WaitForSeconds(0.5f + 2f);
		Application.LoadLevel(0);
	}
}
