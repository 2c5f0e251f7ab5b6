/*
 * Runs the hangar screen. Init, called from Awake, reads saved prefs to set up the ship icons,
 * per-ship upgrades, the ad and Facebook reward cooldowns, the credit label and the ship health
 * display. Button presses arrive through ButtonClicked, which dispatches on the button's string
 * value to ship selection, purchases, windows, ads and Facebook invites. Purchases and rewards
 * save credits at once, then set oldCoinCount, newCoinCount and curCoinStep so that Update
 * animates the label between the two totals. Update also ticks both cooldowns and the throttled
 * health repair, and the pending-upgrade fields carry a purchase from UpgradeClicked to the
 * "purchase-ok" press that completes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Json = Assets.Scripts.PolyLib.Utility.Json;

using UnityEngine;


public class ShipSelectManager : MonoBehaviour, IAdColonyNotification,IGenericButton{
    //pubic vars.
    public int timeBetweenAds = 15;
    /// <summary>
    /// Label color while a cooldown runs; payoutColor replaces it once the reward can be collected.
    /// </summary>
    public Color countdownColor = Color.red;
    public Color payoutColor = Color.green;

    /// <summary>
    /// Minutes of cooldown after a paid Facebook invite, added to the current time in
    /// FacebookInviteSuccess.
    /// </summary>
    public int timeBetweenFb = 15;

    /// <summary>
    /// Seconds the credit label takes to count from the old total to the new one; Init turns it
    /// into the per-second step coinCountStep.
    /// </summary>
    public float coinCountSpeed = 1.5f;

    /// <summary>
    /// Read in array order by UpdateUpgrades: index 0 feeds the weapon level, 1 the damage mod, 2
    /// the rate of fire, 3 the shield and 4 the support damage. Each controller is also handed this
    /// manager so it can report clicks.
    /// </summary>
    public UpgradeController[] upgradeControllers;
    /// <summary>
    /// These three arrays are indexed by ship number minus one, for ships 1 to 3.
    /// </summary>
    public UISprite[] shipLocks;
    public UISprite[] shipSelecteds;
    public UISprite[] shipGreys;
    public GameObject optionsWindow;
    public GameObject achievementsWindow;
    public GenericButtonInterface[] genericButtons;

    public GameObject adIconAvail;
    public GameObject adIconNotAvail;
    public UILabel adIconLabel;
    public UILabel userCoinLabel;
    public Collider fbIconCollider;
    public UILabel fbLabel;

    public UITweener tweenShipIn;
    public UITweener tweenShipOut;

    public GameObject a11DisplayRoot;
    public GameObject d13DisplayRoot;
    public GameObject n5DisplayRoot;

    /// <summary>
    /// One price shared by both buyable ships, N5 (ship 2) and D13 (ship 3).
    /// </summary>
    public int shipPurchaseCost = 30000;


    public PolyGUINotificationBox messageBox;

    public GameObject hangarIntro;
    public GameObject hangarIntro2;

    public AudioSource cantPurchaseAS;
    public AudioSource purchaseAS;
    public AudioSource openWindowAS;
    public AudioSource closeWindowAS;
    public AudioSource missionSelectAS;

    public PolyGUINotificationBox n5PurcahseScreen;
    public PolyGUINotificationBox d13PurchaseScreen;
    /// <summary>
    /// Progress of the credit label animation. Any value of 1 or more means idle, and setting it to
    /// 0 starts a new count.
    /// </summary>
    private float curCoinStep = 2.0f;

    public UISprite healthOuterBox;
    public UISprite healtherFillBox;
    public UILabel healthPercent;

    /// <summary>
    /// Minutes per repair step; each elapsed step removes 5 deaths from the saved death count.
    /// </summary>
    public int repairTime = 10;
    public GameObject repairAdButton;
    public UILabel repairTimerLabel;
    public GameObject repairRoot;

    /// <summary>
    /// Indexed by health level 0 to 6 in UpdateHealthStatus, so it needs at least seven entries.
    /// </summary>
    public Color[] healthStatusColors;

    private DateTime nextRepairTime;

    public int adPayout = 500;
    /// <summary>
    /// Set when the ad was started from the repair button, so that OnV4CResult resets health
    /// instead of paying credits.
    /// </summary>
    private bool wasRepairAd = false;

    public int fbPayout = 500;
    /// <summary>
    /// Ship number starting at 1 (1 A11, 2 N5, 3 D13). It matches the "lastship" pref and the
    /// "shipN-..." pref keys.
    /// </summary>
    private int curSelectedShip = 1;

    /// <summary>
    /// Used both to format and to parse the saved DateTime strings, so they read back the same way
    /// whatever the device culture.
    /// </summary>
    private System.Globalization.CultureInfo cultureInfo_ = CultureInfo.InvariantCulture;

    float coinCountStep;

    /// <summary>
    /// Start and end values of the credit label animation; the saved credits already equal
    /// newCoinCount when the animation begins.
    /// </summary>
    private long oldCoinCount;
    private long newCoinCount;

    /// <summary>
    /// Pending upgrade purchase stored by UpgradeClicked and used by "purchase-ok". A
    /// curUpgradeValue of -1 marks that nothing is pending.
    /// </summary>
    private int curUpgradePurchaseID = -1;
    private long curUpgradePurchaseCost = -1;
    private float curUpgradeValue = -1;

    Facebook.FacebookDelegate fbcallback;

    public AudioClip menuMusic;

    private DateTime nextAdTime_;
    /// <summary>
    /// False while the ad cooldown runs or no ad is ready; Update keeps polling until both
    /// conditions clear.
    /// </summary>
    private bool adAvailable_;
    private DateTime nextFbTime_;
    private bool fbAvailable_;

    private int curUpgradeLevel = -1;

    /// <summary>
    /// Time.time before which UpdateHealthStatus skips its work; healthUpdateTime spaces its runs
    /// 0.5 s apart.
    /// </summary>
    private float nextHealthUpdate = 0;
    private float healthUpdateTime = 0.5f;

    public GameObject adColonyCoin;
    public GameObject facebookCoin;

    /// <summary>
    /// True while MoveShipOutAndChange runs, so ShipSelected ignores clicks during a swap.
    /// </summary>
    bool shipAnimating = false;

    void Awake() {
        Init();
    }

    void Init() {

        SteelData.Init();
        SteelAchievements.InitAchievements();

        SteelAchievements.RunCheckOnGroup("General");

        FeatureControlBase.ClearSettings();
        Time.fixedDeltaTime = 0.02F;
        AdMobController.ShowBanner("bottom");

        // Each generic button sends its presses to ButtonClicked.
        for (int i = 0; i < genericButtons.Length; i++) {
            genericButtons[i].RegisterReceiver(this);
        }

        InitShipIcons();
        UpdateUpgrades();

        PolyPersistMusic.PlaySong(menuMusic,true);

        // Clearing the receivers before registering means that, while the hangar is open, only
        // this manager gets OnV4CResult.
        AdColonyController.Init();
        AdColonyController.ClearReceivers();
        AdColonyController.RegisterReceiver(this);
        // The stored time is parsed with the same invariant culture it was written with in
        // OnV4CResult.
        nextAdTime_ = DateTime.Parse(PolyPrefs.GetString("nextAdTime"),cultureInfo_);
        // The reward amount shows only when the cooldown has passed and AdColony reports an ad
        // ready; otherwise the countdown branch runs.
        if (nextAdTime_ < System.DateTime.Now && AdColonyController.AdAvailable() ) {
            adIconLabel.text = adPayout.ToString("N0");
            adIconAvail.SetActive(true);
            adIconNotAvail.SetActive(false);
            adIconLabel.color = payoutColor;
            adAvailable_ = true;
        }
        else {
            // Shows the remaining time as minutes and zero-padded seconds, e.g. 3 min 7 s left
            // gives "3:07".
            DateTime now = System.DateTime.Now;
            TimeSpan span = nextAdTime_.Subtract(now);
            int sec = span.Seconds;
            if (sec < 0) sec = 0;
            adIconLabel.text = span.Minutes.ToString() + ":" + sec.ToString("D2");
            adIconNotAvail.SetActive(true);
            adIconAvail.SetActive(false);
            adIconLabel.color = countdownColor;
            adAvailable_ = false;
        }

        // Facebook availability depends on the cooldown time alone. The collider is disabled
        // during the countdown so the icon can't be pressed.
        nextFbTime_ = DateTime.Parse(PolyPrefs.GetString("nextFbTime"), cultureInfo_);
        if (nextFbTime_ < DateTime.Now) {
            fbLabel.text = fbPayout.ToString("N0");
            fbLabel.color = payoutColor;
            fbIconCollider.enabled = true;
            fbAvailable_ = true;
        }
        else {
            DateTime now = System.DateTime.Now;
            TimeSpan span = nextFbTime_.Subtract(now);
            int sec = span.Seconds;
            if (sec < 0) sec = 0;
            fbLabel.text = span.Minutes.ToString() + ":" + sec.ToString("D2");
            fbLabel.color = countdownColor;
            fbIconCollider.enabled = false;
            fbAvailable_ = false;
        }


        // Written directly, because curCoinStep starts at 2 and the animation is therefore idle.
        userCoinLabel.text = PolyPrefs.GetLong("credits").ToString("N0");

        // Example: a coinCountSpeed of 1.5 gives about 0.667 per second, so a count takes 1.5 s.
        coinCountStep = 1 / coinCountSpeed;

        // One-time intro. The flag is cleared and flushed right away, so the intro shows on this
        // visit only.
        if (PolyPrefs.GetBool("showHangarIntro")) {
            PolyPrefs.SetBool("showHangarIntro",false);
            hangarIntro.SetActive(true);
            hangarIntro2.SetActive(true);
            PolyPrefs.Flush();
        }

        // Run now so that the health display is correct before the first Update.
        UpdateHealthStatus();
    }

    void InitShipIcons() {
        //Disable the ship locks and 'greys' where the avail status is set, then enable the appropriate sprite and deselect others.
        for (int i = 0; i < 3; i++) {
            // A lock shows for each ship whose "shipN-available" pref is false. All ships start
            // greyed and unselected before the saved choice is applied below.
            shipLocks[i].gameObject.SetActive(!PolyPrefs.GetBool("ship" + (i+1).ToString() + "-available"));
            shipGreys[i].gameObject.SetActive(true);
            shipSelecteds[i].gameObject.SetActive(false);
        }

        // "lastship" starts at 1, so it indexes the arrays minus one.
        curSelectedShip = PolyPrefs.GetInt("lastship");
        shipGreys[curSelectedShip-1].gameObject.SetActive(false); //outline helps better define selected ship.
        shipSelecteds[curSelectedShip-1].gameObject.SetActive(true);

        // Only the chosen ship's display root is switched on here.
        if (curSelectedShip == 1) {
            StaticData.selectedShip = "A11";
            a11DisplayRoot.SetActive(true);
        }
        else if (curSelectedShip == 2) {
            StaticData.selectedShip = "N5";
            n5DisplayRoot.SetActive(true);
        }
        else {
            StaticData.selectedShip = "D13";
            d13DisplayRoot.SetActive(true);
        }
    }

    /// <summary>
    /// Dispatches on strValue; ship buttons carry the ship number in intValue. The purchase reply
    /// values pair with the dialogs that this manager shows with itself as receiver.
    /// </summary>
    public void ButtonClicked(GenericButtonInterface gbi) {
        if (gbi.strValue == "ship") {
            ShipSelected(gbi.intValue);
        }
        else if (gbi.strValue == "missionselect") {
            AdMobController.HideBanner();
            missionSelectAS.Play();
            // The coroutine delays the scene load by one second.
            StartCoroutine(WaitLoadLevelSelect());
        }
        else if (gbi.strValue == "options") {
            optionsWindow.SetActive(true);
            openWindowAS.Play();
        }
        else if (gbi.strValue == "achievements") {
            achievementsWindow.SetActive(true);
            openWindowAS.Play();
        }
        else if (gbi.strValue == "adcolony") {
            // Sounds are paused before the ad and resumed in OnV4CResult.
            PolyAllSounds.SaveStatesAndPauseSounds();
            AdColonyController.ShowAd();
        } else if (gbi.strValue == "fbinvite") {
			WorkFacebookClick();
		}
        else if (gbi.strValue == "purchase-ok") {
            // A negative curUpgradeValue means nothing is pending, e.g. after an
            // insufficient-funds notice, so the press only resets the fields.
            if (curUpgradeValue >= 0) {
                Debug.Log("Bought Upgrade!");
                long curCoins = PolyPrefs.GetLong("credits");
                // Checks against the current credits once more. On a shortfall it returns and
                // leaves the pending fields set.
                if (curCoins < curUpgradePurchaseCost) {
                    return;
                }
                oldCoinCount = curCoins;
                newCoinCount = curCoins - curUpgradePurchaseCost;
                PolyPrefs.SetLong("credits", newCoinCount);
                // Resetting the step to 0 makes Update count the label down from oldCoinCount to
                // newCoinCount.
                curCoinStep = 0;
                purchaseAS.Play();
                // Marks the bought level as owned, e.g. ship 2, upgrade 3, level 1 writes
                // "ship2-upgrade3-level1"; UpdateUpgrades then counts it for that ship.
                string pref = "ship" + curSelectedShip.ToString() + "-upgrade" + curUpgradePurchaseID.ToString() + "-level" + curUpgradeLevel.ToString();
                PolyPrefs.SetBool(pref, true);
                PolyPrefs.Flush();
                // Refreshes the controllers so that the next level's cost and the new stat values
                // apply at once.
                UpdateUpgrades();
                curUpgradeLevel = -1;
                curUpgradePurchaseCost = -1;
                curUpgradePurchaseID = -1;
                curUpgradeValue = -1;
            }
            else {
                curUpgradeLevel = -1;
                curUpgradePurchaseCost = -1;
                curUpgradePurchaseID = -1;
                curUpgradeValue = -1;
            }
            // Achievements are rechecked after every purchase reply.
            SteelAchievements.RunCheckOnGroup("General");
        }
        else if (gbi.strValue == "purchase-cancel") {
            Debug.Log("Cancelled upgrade");
            closeWindowAS.Play();
            curUpgradeLevel = -1;
            curUpgradePurchaseCost = -1;
            curUpgradePurchaseID = -1;
            curUpgradeValue = -1;
        }
        else if (gbi.strValue == "n5purchase-ok") {
            // Credits are checked against the shared ship price before anything is spent.
            long curCoins = PolyPrefs.GetLong("credits");
            if (curCoins < shipPurchaseCost) {
                cantPurchaseAS.Play();
                messageBox.Show("Insufficient Funds", "You currently do not have enough credits for this ship", 1,this);
                return;
            }
            purchaseAS.Play();
            curCoinStep = 0;
            newCoinCount = curCoins - shipPurchaseCost;
            oldCoinCount = curCoins;
            PolyPrefs.SetLong("credits", newCoinCount);
            // InitShipIcons then reapplies the locks, so ship 2 becomes selectable; the current
            // selection does not change.
            PolyPrefs.SetBool("ship2-available", true);
            PolyPrefs.Flush();
            InitShipIcons();
            SteelAchievements.RunCheckOnGroup("General");

        }
        else if (gbi.strValue == "n5purchase-cancel") {
            closeWindowAS.Play();
        }
        else if (gbi.strValue == "d13purchase-ok") {
            // Same flow as the N5 purchase, but it unlocks ship 3.
            long curCoins = PolyPrefs.GetLong("credits");
            if (curCoins < shipPurchaseCost) {
                cantPurchaseAS.Play();
                messageBox.Show("Insufficient Funds", "You currently do not have enough credits for this ship", 1, this);
                return;
            }

            purchaseAS.Play();
            curCoinStep = 0;
            newCoinCount = curCoins - shipPurchaseCost;
            oldCoinCount = curCoins;
            PolyPrefs.SetLong("credits", newCoinCount);
            PolyPrefs.SetBool("ship3-available", true);
            InitShipIcons();
            SteelAchievements.RunCheckOnGroup("General");
            PolyPrefs.Flush();
        }
        else if (gbi.strValue == "d13purchase-cancel") {
            closeWindowAS.Play();
        }
        else if (gbi.strValue == "repairadbutton") {
            // Flags the ad so that OnV4CResult resets health rather than paying credits.
            wasRepairAd = true;
            AdColonyController.ShowAd();
        }
    }

    /// <summary>
    /// Only unlocked ships can be selected. A locked ship 2 or 3 opens its purchase screen, and a
    /// locked ship 1 does nothing.
    /// </summary>
    void ShipSelected(int shipID) {
        if (PolyPrefs.GetBool("ship" + shipID + "-available")) {
            // Reselecting the current ship, or clicking during a swap, does nothing. This keeps
            // the selected and grey sprites in step with the ship on display.
            if (curSelectedShip == shipID) return;
            if (shipAnimating) return;
            shipSelecteds[curSelectedShip - 1].gameObject.SetActive(false);
            shipGreys[curSelectedShip - 1].gameObject.SetActive(true);
            curSelectedShip = shipID;
            shipSelecteds[curSelectedShip-1].gameObject.SetActive(true);
            shipGreys[curSelectedShip - 1].gameObject.SetActive(false); //outline helps better define selected ship.

            if (curSelectedShip == 1) {
                StaticData.selectedShip = "A11";
                PolyPrefs.SetInt("lastship", 1);
                StartCoroutine(MoveShipOutAndChange(a11DisplayRoot));
            }
            else if (curSelectedShip == 2) {
                StaticData.selectedShip = "N5";
                PolyPrefs.SetInt("lastship", 2);
                StartCoroutine(MoveShipOutAndChange(n5DisplayRoot));
            }
            else {
                StaticData.selectedShip = "D13";
                PolyPrefs.SetInt("lastship", 3);
                StartCoroutine(MoveShipOutAndChange(d13DisplayRoot));
            }
            // Upgrade prefs are keyed per ship, so UpdateUpgrades reloads the controllers and the
            // StaticData values for the newly selected ship.
            PolyPrefs.Flush();
            UpdateUpgrades();
        }
        else if (shipID == 2) { 
            n5PurcahseScreen.Show(this);
        }
        else if (shipID == 3) {
            d13PurchaseScreen.Show(this);
        }
    }

    /// <summary>
    /// Plays the out tween, swaps the display roots after half a second, then plays the in tween.
    /// shipAnimating stays true for the full second.
    /// </summary>
    IEnumerator MoveShipOutAndChange(GameObject toenable) {
        tweenShipOut.ResetToBeginning();
        tweenShipOut.PlayForward();
        shipAnimating = true;
        yield return new WaitForSeconds(0.5f);
        // All three roots are hidden before the target is enabled, so only one ship shows.
        n5DisplayRoot.SetActive(false);
        d13DisplayRoot.SetActive(false);
        a11DisplayRoot.SetActive(false);
        toenable.SetActive(true);
        tweenShipIn.ResetToBeginning();
        tweenShipIn.PlayForward();
        yield return new WaitForSeconds(0.5f);

        shipAnimating = false;
    }

    /// <summary>
    /// For each controller, counts the owned levels in a row starting at level 1. It passes the
    /// index of the highest one (-1 for none) to UpgradeController.Init and stores the returned
    /// value in StaticData.
    /// </summary>
    void UpdateUpgrades() {
        for (int i = 0; i < upgradeControllers.Length; i++) {
            upgradeControllers[i].ssm = this;  //pass in a ref to this manager so the upgradeController can report upgrade clicks back.
            int curUpLevel = -1;
            // Counting stops at the first level not owned, e.g. levels 1 and 2 owned but not 3
            // gives curUpLevel 1.
            for (int j = 0; j < 5; j++) {
                if (PolyPrefs.GetBool("ship" + curSelectedShip.ToString() + "-upgrade" + (i+1).ToString() + "-level" + (j+1).ToString())) {
                    curUpLevel++;
                    continue;
                }
                else {
                    break;
                }
            }

            // A return of -1 means no level is owned, and the branches below then fall back to
            // baseline values.
            float retVal = upgradeControllers[i].Init(curUpLevel);  //returns the value for the current mod.
            if (i == 0) {
                if (retVal >= 0) {
                    StaticData.curWeaponLevel = (int)retVal;
                }
                else {
                    StaticData.curWeaponLevel = 0;  //ships baseline
                }
 
            }
            else if (i == 1) {
                if (retVal >= 0) {
                    // The damage and support mods are truncated to int, while the rate-of-fire mod
                    // keeps its float.
                    StaticData.curWeaponDmgMod = (int)retVal;
                }
                else {
                    // Baseline multiplier of 1 when no damage upgrade is owned.
                    StaticData.curWeaponDmgMod = 1;
                }
               
            }
            else if (i == 2) {
                if (retVal >= 0) {
                    StaticData.curWeaponROFmod = retVal;
                }
                else {
                    StaticData.curWeaponROFmod = 1f;
                }
             
            }
            else if (i == 3) {
                if (retVal >= 0) {
                    StaticData.curShipShield = (int)retVal;
                }
                else {
                    StaticData.curShipShield = 0;
                }
               
            }
            else if (i == 4) {
                if (retVal >= 0) {
                    StaticData.supportDamageMod = (int)retVal;
                }
                else {
                    StaticData.supportDamageMod = 1;
                }
            }
        }
    }

    /// <summary>
    /// Called by UpgradeController.OnClick with the level to buy, counted from 1: the highest owned
    /// index plus two, so none owned gives level 1. Stores the pending purchase and asks for
    /// confirmation; ButtonClicked completes it.
    /// </summary>
    public void UpgradeClicked(int upgradeID, int level, float upgradeValue, int costRequired) {
        long curCoins = PolyPrefs.GetLong("credits");
        // When credits are short the pending fields are cleared, so a later "purchase-ok" reply
        // does nothing.
        if (curCoins < costRequired) {
            messageBox.Show("Insufficient Funds", "You currently do not have enough credits for this upgrade", 1,this);
            curUpgradePurchaseCost = -1;
            curUpgradePurchaseID = -1;
            curUpgradeValue = -1;
            curUpgradeLevel = -1;
            cantPurchaseAS.Play();
            return;
        }

        curUpgradePurchaseCost = costRequired;
        curUpgradePurchaseID = upgradeID;
        curUpgradeValue = upgradeValue;
        curUpgradeLevel = level;
        string s = "Purchase upgrade for " + curUpgradePurchaseCost.ToString() + " credits?";
        messageBox.Show("Verify Purchase", s, 1,this);
    }

    /// <summary>
    /// AdColony reward callback shared by both ad buttons; wasRepairAd tells the repair ad apart
    /// from the coin ad.
    /// </summary>
    public void OnV4CResult(bool success, string currencyName, int currencyReward) {
        PolyAllSounds.Resume();
        if (wasRepairAd) {
            wasRepairAd = false;
            if (success) {
                // Zero deaths plus the "NONE" marker make UpdateHealthStatus show full health with
                // no repair timer.
                PolyPrefs.SetInt("death-count",0);
                PolyPrefs.SetString("next-health-tickup","NONE");
                PolyPrefs.Flush();
            }
            return;
        }

        // A failed coin ad leaves the cooldown and the credits unchanged.
        if (success) {
                adIconAvail.SetActive(false);
                adIconNotAvail.SetActive(true);
                DateTime now = System.DateTime.Now;
                // Restarts the cooldown, e.g. an ad watched at 12:00 with 15 minutes allows the
                // next one at 12:15. The saved string is read back in Init on later visits.
                now = now.AddMinutes(timeBetweenAds);
                nextAdTime_ = now;
                PolyPrefs.SetString("nextAdTime",now.ToString(cultureInfo_));
                adIconLabel.color = countdownColor;
                adAvailable_ = false;

                // Credits are saved at once and the label counts up, e.g. from 1,000 to 1,500 with
                // the default payout of 500.
                curCoinStep = 0;
                oldCoinCount = PolyPrefs.GetLong("credits");
                newCoinCount = oldCoinCount + adPayout;
                PolyPrefs.SetLong("credits", newCoinCount);
                PolyPrefs.Flush();
            }
    }


    /// <summary>
    /// Each frame runs the ad and Facebook countdowns, then the credit label animation, then the
    /// throttled health check.
    /// </summary>
    void Update() {
        if (!adAvailable_) {
            DateTime now = System.DateTime.Now;
            TimeSpan span = nextAdTime_.Subtract(now);
            // Once the time has passed, the label reads "0:0" until AdColony reports an ad ready.
            if (span.Seconds >= 0) {
                int sec = span.Seconds;
                if (sec < 0) sec = 0;
                int mins = span.Minutes;
                if (mins < 0) mins = 0;
                adIconLabel.text = mins.ToString() + ":" + sec.ToString("D2");
            }
            else {
                adIconLabel.text = "0:0";    
            }

            if (now > nextAdTime_ && AdColonyController.AdAvailable()) {
                adAvailable_ = true;
                adIconLabel.text = adPayout.ToString("N0");
                adIconLabel.color = payoutColor;
                adIconAvail.SetActive(true);
                adIconNotAvail.SetActive(false);
            }
        }


        if (!fbAvailable_) {
            DateTime now = System.DateTime.Now;
            TimeSpan span = nextFbTime_.Subtract(now);
            int sec = span.Seconds;
            if (sec < 0) sec = 0;
            int mins = span.Minutes;
            if (mins < 0) mins = 0;
            fbLabel.text = span.Minutes.ToString() + ":" + sec.ToString("D2");
            // Facebook becomes available again on time alone, with no readiness check.
            if (now > nextFbTime_) {
                fbAvailable_ = true;
                fbLabel.text = fbPayout.ToString("N0");
                fbLabel.color = payoutColor;
                fbIconCollider.enabled = true;
            }
        }

        // Example: counting from 1,000 to 1,500 with a step of 0.667 per second, after 0.75 s
        // curCoinStep is 0.5 and the label shows 1,250.
        if (curCoinStep < 1) {
            curCoinStep += coinCountStep * Time.deltaTime;
            if (curCoinStep < 1) {
                userCoinLabel.text = ((long)Mathf.Lerp(oldCoinCount, newCoinCount, curCoinStep)).ToString("N0");
            }
            else {
                userCoinLabel.text = newCoinCount.ToString("N0");
                // The final total is written exactly rather than taken from the lerp, and 2 parks
                // the animation until something resets it to 0.
                curCoinStep = 2.0f;
            }
        }

        UpdateHealthStatus();
    }


    /// <summary>
    /// The one-second wait lets the mission select sound play before the scene changes; the banner
    /// is hidden both before and after it.
    /// </summary>
    IEnumerator WaitLoadLevelSelect() {
        AdMobController.HideBanner();
        yield return new WaitForSeconds(1.0f);
        AdMobController.HideBanner();
        Application.LoadLevel("missionselect");
    }

    /// <summary>
    /// Facebook flow: log in if needed, with AuthCallBack continuing on success, then
    /// InviteFriends, whose callback pays the reward.
    /// </summary>
    void WorkFacebookClick() {
        LoginFacebook();
    }

    void LoginFacebook() {
        if (!FB.IsLoggedIn) {
            // Login runs asynchronously; AuthCallBack sends the invite only if the login
            // succeeded.
            FB.Login("user_about_me, user_birthday", AuthCallBack);
        }
        else {
            InviteFriends();
        }
    }

    private void AuthCallBack(FBResult result) {
        if (FB.IsLoggedIn) {
            Debug.Log("LOGGED IN");
            InviteFriends();
        }
        else {
            Debug.Log("FAILED LOGIN");
        }
    }

    void InviteFriends() {
        FB.AppRequest("Try out steel grit!", null, null, null, null, "", "Invite your friends to play Steel Grit", FriendRequestCallBack);
    }

    void FriendRequestCallBack(FBResult result) {
        // The result text is parsed as JSON. A reply with no "to" entry pays nothing.
        Dictionary<string, object> data = Json.Deserialize(result.Text) as Dictionary<string, object>;
        if (data == null || !data.ContainsKey("to")) return;
        List<object> invitedList = (List<object>)data["to"];
        int invitedCount = invitedList.Count;
        Debug.Log("FriendRequest returned with: " + invitedCount);
        if (invitedCount > 0) {
            FacebookInviteSuccess(invitedCount);
        }
    }

    /// <summary>
    /// Pays fbPayout for each invited friend, capped at five, e.g. 7 invites at 500 gives 2,500. It
    /// then starts the Facebook cooldown.
    /// </summary>
    void FacebookInviteSuccess(int invited) {
        oldCoinCount = PolyPrefs.GetLong("credits");
        newCoinCount = oldCoinCount + ((Math.Min(invited,5)) *fbPayout);
        PolyPrefs.SetLong("credits", newCoinCount);
        PolyPrefs.Flush();
        curCoinStep = 0;
        // Disabling the collider blocks further invites until Update sees the cooldown pass.
        fbIconCollider.enabled = false;
        DateTime now = System.DateTime.Now;
        now = now.AddMinutes(timeBetweenFb);
        nextFbTime_ = now;
        PolyPrefs.SetString("nextFbTime", now.ToString(cultureInfo_));
        PolyPrefs.Flush();
        fbLabel.color = countdownColor;
        fbAvailable_ = false;
    }


    /// <summary>
    /// Derives ship health from the saved death count. Under 5 deaths is full health; from 5 on,
    /// every 5 deaths costs one level (10%), up to 6 levels. A repair timer removes 5 deaths each
    /// time repairTime minutes pass.
    /// </summary>
    void UpdateHealthStatus() {
        if (nextHealthUpdate > Time.time) return;

        nextHealthUpdate = Time.time + healthUpdateTime;
        int deathCount = PolyPrefs.GetInt("death-count");

        // The death count is capped at 30 in storage, which gives the top level of 6.
        if (deathCount >= 30) {
            deathCount = 30;
            PolyPrefs.SetInt("death-count",30);
            PolyPrefs.Flush();
        }

        int healthLevel = 0;

        if (deathCount >= 5) {
            // The repair ad button shows only while AdColony reports an ad ready.
            if (AdColonyController.AdAvailable()) {
                repairAdButton.SetActive(true);
            }
            else {
                repairAdButton.SetActive(false);
            }

            // Example: 5 to 9 deaths give level 1 (90%, curShipHealth 9); 30 deaths give 1 + 25/5
            // = 6 (40%, curShipHealth 4).
            healthLevel = 1 + (deathCount - 5) / 5;
            if (healthLevel > 6) healthLevel = 6;
            StaticData.curShipHealth = 10-healthLevel;
            healthOuterBox.color = healthStatusColors[healthLevel];
            healtherFillBox.color = healthStatusColors[healthLevel];
            // The fill uses the same color with its alpha lowered by 0.5.
            healtherFillBox.color -= new Color(0,0,0,0.5f);
            healthPercent.text = (100 - (healthLevel * 10)).ToString() + "%";
            string shouldIncrementAt = PolyPrefs.GetString("next-health-tickup");

            // "NONE" means no repair timer is running, so one is started repairTime minutes from
            // now and saved.
            if (shouldIncrementAt == "NONE") {
                DateTime now = System.DateTime.Now;
                DateTime start = now;
                now = now.AddMinutes(repairTime);
                PolyPrefs.SetString("next-health-tickup", now.ToString(cultureInfo_));
                PolyPrefs.Flush();
                repairRoot.SetActive(true);
                TimeSpan span = now - start;
                // Shows the full repair time, e.g. "10 : 0" with the default.
                repairTimerLabel.text = span.Minutes.ToString() + " : " + span.Seconds.ToString();
            }
            else {
                DateTime now = System.DateTime.Now;
                // Parsed with the same invariant culture it was written with.
                nextRepairTime = DateTime.Parse(PolyPrefs.GetString("next-health-tickup"), cultureInfo_);
                TimeSpan span = nextRepairTime - now;
                int mins = span.Minutes;
                if (mins < 0) mins = 0;
                int secs = span.Seconds;
                if (secs < 0) secs = 0;
                // Minutes and seconds are clamped at zero, so both read zero once the saved time
                // has passed.
                if (mins <= 0 && secs <= 0) {
                    // One repair step: 5 fewer deaths raises health by one level. A new timer
                    // starts if damage remains; otherwise the "NONE" marker is restored.
                    deathCount -= 5;
                    if (deathCount <= 0) { //totally repaired
                        deathCount = 0;
                        PolyPrefs.SetString("next-health-tickup","NONE");
                    }
                    else {
                        now = now.AddMinutes(repairTime);
                        PolyPrefs.SetString("next-health-tickup", now.ToString(cultureInfo_));
                    }
                    PolyPrefs.SetInt("death-count", deathCount);
                    PolyPrefs.Flush();
                }
                else {
                    repairTimerLabel.text = mins.ToString() + ":" + secs.ToString("D2");
                }
            }
        }
        else {
            // Under 5 deaths the ship is at full health, the repair UI is hidden, and healthLevel
            // 0 picks the first color.
            StaticData.curShipHealth = 10;
            repairRoot.SetActive(false);
            repairAdButton.SetActive(false);
            healthOuterBox.color = healthStatusColors[healthLevel];
            healtherFillBox.color = healthStatusColors[healthLevel];
            healtherFillBox.color -= new Color(0,0,0,0.5f);
            healthPercent.text = "100%";
        }      
    }


}
