/*
 * Pauses gameplay while the pause menu is active and routes its buttons to options, resume or a
 * return to the hangar scene. Enabling freezes time and pauses music and disabling restores them,
 * so "resume" only deactivates this object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuController : MonoBehaviour, IGenericButton
{
    public GenericButtonInterface[] buttons;
    public GameObject optionsMenuRoot;
    public AudioSource clickASource;


    public void ButtonClicked(GenericButtonInterface gbi)
    {
        clickASource.Play();
        if (gbi.strValue == "options")
        {
            optionsMenuRoot.gameObject.SetActive(true);
        }
        else if (gbi.strValue == "hangar")
        {
            StartCoroutine(WaitGotoHangar());
        }
        else if (gbi.strValue == "resume")
        {

            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// timeScale is reset to 1 first because WaitForSeconds counts scaled time and would never
    /// finish at 0.
    /// </summary>
    IEnumerator WaitGotoHangar()
    {
        Time.timeScale = 1f;
        yield return new WaitForSeconds(1.0f);
        Application.LoadLevel("shipselect");
    }

    void OnEnable()
    {
        LevelSetup.PauseMusic();
        Time.fixedDeltaTime = 0.01f;
        Time.timeScale = 0;
        // Receivers are registered on every enable, not once.
        for(int i =0; i < buttons.Length; i++)
        {
            buttons[i].RegisterReceiver(this);
        }
    }

    void OnDisable()
    {
        LevelSetup.ResumeMusic();
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 10f;
    }
}
