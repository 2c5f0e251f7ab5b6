/*
 * Drives the end-of-level footer. Run counts the coin label up from fromCoinCount to the earned
 * amount over coinCountDuration, runs the post-level achievement checks, and queues up to five
 * achievement icons to fade in one at a time. It also shows a coin boost button while an ad is
 * available. A successful ad doubles the shown coins, adds the difference to saved credits and
 * replays the count. Until Run is called, the infinite fade-in time keeps Update away from the
 * achievement list.
 */
using UnityEngine;
using System.Collections.Generic;

public class VicDeathFooterController : MonoBehaviour,IAdColonyNotification,IGenericButton {
    public float coinCountDuration = 1.0f;
    public float timeBetweenAchievShows = 0.5f;

    public UI2DSprite[] achievementIcons;
    public UITweener[] achievementTweens;
    public UILabel coinLabel;
    public GenericButtonInterface coinBoostRoot;
    public GameOverControl optCameOverControl;
    /// <summary>
    /// Time.time at which the next achievement icon fades in; infinity means none is queued.
    /// </summary>
    private float nextAchieveFadeInTime = float.PositiveInfinity;
    private float coinLerpStart = float.PositiveInfinity;
    private float coinLerpEnd = float.PositiveInfinity;

    public Sprite[] achieveSprites;

    private float coinLi;
    private float coinStep;
    private int curFadeIn;
    private float ccoinCount;
    /// <summary>
    /// Start of the count: 0 on the first Run, and the total before the boost after an ad.
    /// </summary>
    private float fromCoinCount;
    private List<SteelAchievements> achieves;
    private bool alreadyWatchedAd = false; //only allow one bonus per.

    // Use this for initialization
    public void Run(int coinCount) {
        // Clearing the other receivers means ad results go only to this footer.
        AdColonyController.ClearReceivers();
        alreadyWatchedAd = false;
        ccoinCount = coinCount;
        coinLerpStart = Time.time;
        coinLerpEnd = Time.time + coinCountDuration;

        coinBoostRoot.RegisterReceiver(this);
        AdColonyController.RegisterReceiver(this);

        if (optCameOverControl == null) {
            // Passes true when no game-over control is set and false otherwise.
            achieves = PostLevelChecks.RunPostLevel(true);
        }
        else {
            achieves = PostLevelChecks.RunPostLevel(false);
        }

        coinLi = 0;
        // Makes the count-up take coinCountDuration seconds.
        coinStep = 1 / coinCountDuration;


        if (achieves.Count > 0) {
            curFadeIn = 0;
            nextAchieveFadeInTime = Time.time + timeBetweenAchievShows;
        }
        else {
            nextAchieveFadeInTime = float.PositiveInfinity;
        }

        if (AdColonyController.AdAvailable()) {
            coinBoostRoot.gameObject.SetActive(true);
        }
        else {
            coinBoostRoot.gameObject.SetActive(false);
        }
    }

    void Update() {
        // A coinLi of 1 or more means the count is done.
        if (coinLi < 1.0f) {
            coinLi += Time.deltaTime * coinStep;
            if (coinLi <= 1.0f) {
                coinLabel.text = ((int)Mathf.Lerp(fromCoinCount, ccoinCount, coinLi)).ToString();
            }
            else {
                coinLabel.text = ccoinCount.ToString();
            }
        }

        if (nextAchieveFadeInTime < Time.time) {
            for (int i = 0; i < achieveSprites.Length; i++) {
                // Finds the sprite whose name matches the achievement's iconName; if none matches,
                // the icon keeps its current sprite.
                if (achieveSprites[i].name == achieves[curFadeIn].iconName) {
                    achievementIcons[curFadeIn].sprite2D = achieveSprites[i];
                    break;
                }
            }
            achievementTweens[curFadeIn].PlayForward();
            curFadeIn++;
            // Example: with three achievements and a 0.5 s gap, the icons fade in at 0.5, 1.0 and
            // 1.5 s after Run.
            if (curFadeIn >= achieves.Count || curFadeIn >= 5) { //hard caps at 5 just to make sure not too may.
                nextAchieveFadeInTime = float.PositiveInfinity;
            }
            else {
                nextAchieveFadeInTime = Time.time + timeBetweenAchievShows;
            }
        }
    }

    public void ButtonClicked(GenericButtonInterface gbi) {
        // The button hides at once, and any game-over countdown pauses until OnV4CResult resumes
        // it.
        coinBoostRoot.gameObject.SetActive(false);
        if (optCameOverControl != null) {
            optCameOverControl.PauseCountdown();
        }
        PolyAllSounds.SaveStatesAndPauseSounds();
        AdColonyController.ShowAd();
    }

    #region AdColony
    public void OnV4CResult(bool success, string currencyName, int currencyReward) {
        PolyAllSounds.Resume();
        alreadyWatchedAd = true;
        coinBoostRoot.gameObject.SetActive(false);
        if (success) {
            coinLi = 0;
            fromCoinCount = ccoinCount;
            // Example: 120 coins doubles to 240, so 120 is added to saved credits and the label
            // counts from 120 to 240.
            ccoinCount *= 2.0f;
            long payout = (long)ccoinCount - (long)fromCoinCount;

            PolyPrefs.SetLong("credits", PolyPrefs.GetLong("credits") + payout);
            PolyPrefs.Flush();
        }
        if (optCameOverControl) {
            optCameOverControl.ResumeCountdown();
        }
    }
    #endregion
}
