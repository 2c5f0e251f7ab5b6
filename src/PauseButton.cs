/*
 * On OnClick, plays the click and toggles the pause menu.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	public GameObject pauseMenuGO;
	public AudioSource clickSound;

	void OnClick() {
		clickSound.Play();
		pauseMenuGO.SetActive(!pauseMenuGO.activeSelf);
	}
}
