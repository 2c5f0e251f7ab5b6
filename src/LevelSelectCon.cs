/*
 * Drives a level select map: per-level progress flags stored through PolyPrefs, a map of level
 * icons, a difficulty popup, and the download, caching and loading of each level's asset bundle
 * before its scene opens. Start seeds the shared static tables once through InitLevelData, hands
 * this controller to every LevelGroupCon and paints the map from those tables. A map click opens
 * either a lock or under-construction message or the difficulty box. A difficulty button then runs
 * WaitLoadLevel, which fetches the bundle into the static curAssetBundle and then restarts itself
 * to show a load image and open the scene. The www field is shared by the download coroutine, the
 * progress bar in Update and the cancel button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
public class LevelSelectCon : MonoBehaviour, IGenericButton
{
    /// <summary>
    /// Holds the stored flags for one level and difficulty entry. Nothing is cached in the object:
    /// each getter reads PolyPrefs under levelID plus a fixed suffix, and each setter writes it, so
    /// Unlocked for "level-2-3" reads "level-2-3-unlocked".
    /// </summary>
    public class LevelData
    {
        public string levelID = string.Empty;
        /// <summary>
        /// Seeds a default for each of the eight keys: version 1, crc 0, local version 1, every
        /// flag false and an empty URL.
        /// </summary>
        public LevelData(string levelid)
        {
            levelID = levelid;
            PolyPrefs.CreateIfMissing(levelID + "-version", 1);
            PolyPrefs.CreateIfMissing(levelID + "-crc", (uint)0);
            PolyPrefs.CreateIfMissing(levelID + "-localversion", 1);
            PolyPrefs.CreateIfMissing(levelID + "-showNew", false);
            PolyPrefs.CreateIfMissing(levelID + "-showUpdate", false);
            PolyPrefs.CreateIfMissing(levelID + "-unlocked", false);
            PolyPrefs.CreateIfMissing(levelID + "-available", false);
            PolyPrefs.CreateIfMissing(levelID + "-url", string.Empty);
        }

        public bool Available()
        {
            return PolyPrefs.GetBool(levelID + "-available");
        }

        public void SetAvailable(bool val)
        {
            PolyPrefs.SetBool(levelID + "-available", val);
        }

        public bool Unlocked()
        {
            return PolyPrefs.GetBool(levelID + "-unlocked");
        }

        public void SetUnlocked(bool val)
        {
            PolyPrefs.SetBool(levelID + "-unlocked", val);
        }

        public int LocalVersion()
        {
            return PolyPrefs.GetInt(levelID + "-localversion");
        }

        public void SetLocalVersion(int val)
        {
            PolyPrefs.SetInt(levelID + "-localversion", val);
        }

        public int Version()
        {
            return PolyPrefs.GetInt(levelID + "-version");
        }

        public void SetVersion(int val)
        {
            PolyPrefs.SetInt(levelID + "-version", val);
        }

        public string URL()
        {
            return PolyPrefs.GetString(levelID + "-url");
        }

        public void SetURL(string url)
        {
            PolyPrefs.SetString(levelID + "-url", url);
        }

        /// <summary>
        /// Updated and New map onto the showUpdate and showNew keys. The map and difficulty box
        /// show them as badges, and WaitLoadLevel clears both once the entry is played.
        /// </summary>
        public bool Updated()
        {
            return PolyPrefs.GetBool(levelID + "-showUpdate");
        }

        public void SetUpdated(bool val)
        {
            PolyPrefs.SetBool(levelID + "-showUpdate", val);
        }

        public bool New()
        {
            return PolyPrefs.GetBool(levelID + "-showNew");
        }

        public void SetNew(bool val)
        {
            PolyPrefs.SetBool(levelID + "-showNew", val);
        }

        public uint CRC()
        {
            return PolyPrefs.GetUInt(levelID + "-crc");
        }

        public void SetCRC(uint crc)
        {
            PolyPrefs.SetUInt(levelID + "-crc", crc);
        }
    }

    /// <summary>
    /// Shared table of 24 entries filled by InitLevelData, ordered by level then difficulty. The
    /// entry for level L and difficulty D is at (L - 1) * 3 + (D - 1), so level 3 hard is index 8
    /// with key "level-3-3". It is static, so it outlives this component across scene loads.
    /// </summary>
    public static List<LevelData> levelData = new List<LevelData>();

    #region public member variables
    public UILabel address;
    public UILabel percent;
    public UILabel ret;
    public UITweener messageBoxRoot;
    public GameObject unlockMessage;
    public GameObject underConstructionMessage;
    public GameObject downloadMessageRoot;
    public GameObject preparingLevelMessageRoot;
    public GameObject networkErrorMessageRoot;

    public GameObject easyNew;
    public GameObject easyUpdated;

    public GameObject mediumUnderConstruction;
    public GameObject mediumNew;
    public GameObject mediumUpdated;

    public GameObject hardUnderConstruction;
    public GameObject hardNew;
    public GameObject hardUpdated;
    public GameObject cancelActiveDownload;

    public UITweener difficultyBox;
    public UI2DSprite mediumSprite;
    public UILabel mediumLabel;
    public UI2DSprite hardSprite;
    public UILabel hardLabel;
    public GameObject a11Icon;
    public GameObject n5Icon;
    public GameObject d13Icon;

    public UISprite progressFill;
    public UILabel progressLabel;
    public GameObject messageBoxOKButton;
    public UITweener levelLoadTween;
    /// <summary>
    /// Request for the bundle download in progress. Update draws progress from it while it is
    /// non-null, and the cancel button disposes and clears it.
    /// </summary>
    private WWW www;
    public LevelGroupCon[] levelCons;
    public GenericButtonInterface[] buttons;
    public AudioSource popupAS;
    public AudioSource clickSoundAS;
    public Color greyedoutColor = Color.grey;
    public UILabel debugLabel;
    public UITweener confirmLevelDownload;
    public UITweener generalError;
    public UITweener gameUpdateRequired;
    public UISprite loadSprite;
    public Texture2D defaultLoadImage;
    public GameObject levelSelectIntro;
    #endregion

    #region private member variables
    /// <summary>
    /// Level number, starting at 1, of the last clicked map icon; the difficulty buttons use it to
    /// index levelData.
    /// </summary>
    private int levelSelected = 1;
    /// <summary>
    /// The last arguments passed to WaitLoadLevel, kept so the download confirm button can restart
    /// the same load.
    /// </summary>
    private int lastLevelID = -1;
    private int lastDifficultyID= -1;
    /// <summary>
    /// Raised by the cancel button so a pending load coroutine stops instead of reading the
    /// disposed request.
    /// </summary>
    private bool downloadCanceled;
    private bool lastShowProgress;
    private bool lastShowLoadScreen;
    /// <summary>
    /// Set once the download confirmation has been shown for the current click, so the restarted
    /// WaitLoadLevel goes straight to downloading; LevelClicked resets it.
    /// </summary>
    private bool alreadyShowedConfirm;

    #endregion

    #region LoadLevels Helper
    /// <summary>
    /// Describes the loading-screen image for one level: the server address it is fetched from, the
    /// file it is stored in under the persistent data path, and a PolyPrefs flag "loadimg-N"
    /// recording that the file was written.
    /// </summary>
    public class LoadLevelImage
    {
        public int level;
        public string imageURL = string.Empty;
        public string localFileName = string.Empty;
        public LoadLevelImage(int leveli)
        {
            level = leveli;
            imageURL = WebServiceController.serverURL + "levelsdata/levelload-" + leveli.ToString() + ".png";
            localFileName = Application.persistentDataPath + "/levelload-" + leveli.ToString() + ".png";
            PolyPrefs.CreateIfMissing("loadimg-" + leveli.ToString(), false);
        }

        private void SetDownloaded(bool val)
        {
            PolyPrefs.SetBool("loadimg-" + level.ToString(), val);
        }

        /// <summary>
        /// Writes the file before setting the flag, so a write that throws leaves the flag as it
        /// was.
        /// </summary>
        public void SetImgData(byte[] data)
        {

            File.WriteAllBytes(localFileName, data);
            SetDownloaded(true);
        }

        public bool Downloaded()
        {
            return PolyPrefs.GetBool("loadimg-" + level.ToString());
        }

        /// <summary>
        /// Returns null while the flag is false, letting WaitLoadLevel fall back to the default
        /// image.
        /// </summary>
        public byte[] LoadImageBytes()
        {
            byte[] rets = null;

            if (Downloaded())
            {

                rets = File.ReadAllBytes(localFileName);
            }

            return rets;
        }
    }

    /// <summary>
    /// Holds one entry per level 1 to 8, added by InitLevelData. The image download callback finds
    /// its entry by comparing the level number as text.
    /// </summary>
    public static List<LoadLevelImage> levelImages = new List<LoadLevelImage>();

    #endregion


    /// <summary>
    /// The mission intro is shown once: its flag is cleared as the intro is activated, so later
    /// visits skip it.
    /// </summary>
    void Start()
    {
        if (PolyPrefs.GetBool("showMissionIntro") == true)
        {
            PolyPrefs.SetBool("showMissionIntro", false);
            levelSelectIntro.SetActive(true);
        }
       
        // 0.02 seconds gives 50 physics steps per second.
        Time.fixedDeltaTime = 0.02f;
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].RegisterReceiver(this);
        }

        // At most one of the three ship icons is activated; an unmatched ship name leaves all of
        // them hidden.
        if (StaticData.selectedShip == "A11")
        {
            a11Icon.SetActive(true);
        }
        else if (StaticData.selectedShip == "N5")
        {
            n5Icon.SetActive(true);
        }
        else if (StaticData.selectedShip == "D13")
        {
            d13Icon.SetActive(true);
        }

        // InitLevelData must run before SetupMap, which reads levelData. After its first call it
        // returns at once.
        InitLevelData();
        for (int i = 0; i < levelCons.Length; i++)
        {
            levelCons[i].levelman = this;
        }
        SetupMap();
    }

    /// <summary>
    /// Walks levelData in steps of three, so i is the easy entry of map icon number count; for
    /// example, i = 6 is level 3 and levelCons[2]. Lock, glow, rotation and under-construction
    /// state come from the easy entry alone. Groups beyond the number of icons are skipped by the
    /// count check.
    /// </summary>
    public void SetupMap()
    {
        int count = 0;
        for (int i = 0; i < levelData.Count; i += 3)
        {
            //we need 3 difficulties per actual level
            if (count < levelCons.Length)
            {
                if (levelData[i].Unlocked())
                {
                    levelCons[count].lockSprite.SetActive(false);
                    levelCons[count].rotTween.enabled = true;
                    levelCons[count].glowObject.SetActive(true);
                }
                else
                {
                    levelCons[count].lockSprite.SetActive(true);
                    levelCons[count].rotTween.enabled = false;
                    levelCons[count].glowObject.SetActive(false);
                }

                if (levelData[i].Available())
                {
                    levelCons[count].underConstruction.SetActive(false);
                }
                else
                {
                    levelCons[count].underConstruction.SetActive(true);
                }

                // The Updated and New badges on the map look only at the easy and medium entries
                // of the level.
                if (levelData[i].Updated() || levelData[i + 1].Updated())
                {
                    levelCons[count].updatedLabel.gameObject.SetActive(true);
                }
                else
                {
                    levelCons[count].updatedLabel.gameObject.SetActive(false);
                }
                // New is checked after Updated and hides the updated label, so with both flags set
                // only the New badge shows.
                if (levelData[i].New() || levelData[i + 1].New())
                {
                    levelCons[count].newLabel.gameObject.SetActive(true);
                    levelCons[count].updatedLabel.SetActive(false);
                }
                else
                {
                    levelCons[count].newLabel.gameObject.SetActive(false);
                }
            }
            count++;
        }
    }

    /// <summary>
    /// Maps request progress from 0 to 1 onto a bar width of 0 to 190 and a whole percent. At 0.5
    /// progress the width is 95 and the label reads 50%.
    /// </summary>
    void Update()
    {
        if (www != null) 
        {
            progressFill.width = (int)(190 * www.progress);
            progressLabel.text = ((int)(www.progress * 100f)).ToString() + "%";
        }
    }

    /// <summary>
    /// Locked is tested before availability, so a locked level shows only the unlock message.
    /// Otherwise the difficulty box is prepared from the easy and medium entries at (levelID - 1) *
    /// 3 and the index after it; for level 2 these are 3 and 4.
    /// </summary>
    public void LevelClicked(LevelGroupCon lgc)
    {
        // Resets the confirmation so the first difficulty choice after this click asks before any
        // download.
        alreadyShowedConfirm = false;
        bool showMessage = false;
        levelSelected = lgc.levelID;
        if (levelData[(lgc.levelID - 1)*3].Unlocked() == false)
        {
            unlockMessage.SetActive(true);
            showMessage = true;
        }
        else if (levelData[(lgc.levelID - 1)*3].Available() == false)
        {
            underConstructionMessage.SetActive(true);
            showMessage = true;
        }
        if (showMessage)
        {
            messageBoxRoot.ResetToBeginning();
            messageBoxRoot.gameObject.SetActive(true);
            messageBoxRoot.PlayForward();
            messageBoxOKButton.SetActive(true);
        }
        else
        {
            // For each difficulty, New takes precedence over Updated: each branch hides the other
            // badge, and the New branch runs second.
            if (levelData[(lgc.levelID - 1) * 3].Updated())
            {
                easyUpdated.SetActive(true);
                easyNew.SetActive(false);
            }
            else
            {
                easyUpdated.SetActive(false);
            }
            if (levelData[(lgc.levelID - 1) * 3].New())
            {
                easyNew.SetActive(true);
                easyUpdated.SetActive(false);
            }
            else
            {
                easyNew.SetActive(false);
            }

            // An unavailable medium entry shows only the under-construction badge and hides New
            // and Updated.
            if (levelData[(lgc.levelID - 1) * 3 +1].Available() == false)
            {
                mediumUnderConstruction.SetActive(true);
                mediumNew.SetActive(false);
                mediumUpdated.SetActive(false);
            }
            else
            {
                mediumUnderConstruction.SetActive(false);
                if (levelData[(lgc.levelID - 1) * 3 + 1].Updated())
                {
                    mediumUpdated.SetActive(true);
                    mediumNew.SetActive(false);
                }
                else
                {
                    mediumUpdated.SetActive(false);
                }
                if (levelData[(lgc.levelID - 1) * 3 + 1].New())
                {
                    mediumNew.SetActive(true);
                    mediumUpdated.SetActive(false);
                }
                else
                {
                    mediumNew.SetActive(false);
                }
            }

            // A locked medium entry is greyed out, and ButtonClicked then ignores the medium
            // button.
            if (levelData[(lgc.levelID - 1) * 3 + 1].Unlocked())
            {
                mediumLabel.color = Color.white;
                mediumSprite.color = Color.white;
            }
            else
            {
                mediumLabel.color = greyedoutColor;
                mediumSprite.color = greyedoutColor;
            }

            difficultyBox.gameObject.SetActive(true);
            difficultyBox.ResetToBeginning();
            difficultyBox.PlayForward();
        }


        popupAS.Play();
    }
    #region static functions

    private static AssetBundle curAssetBundle = null;
    private static bool inited = false;

    /// <summary>
    /// Builds levelImages and levelData once, guarded by the static inited flag, because the lists
    /// are static and a second run would append duplicates. For levels 1 to 8 it starts a
    /// background download of any load image not yet flagged. It then creates the three difficulty
    /// entries "level-i-1" to "level-i-3", giving 8 images and 24 entries.
    /// </summary>
    public static void InitLevelData()
    {
        if (inited)
        {
            return;
        }
        inited = true;
        for (int i = 1; i < 9; i++)
        {
            LoadLevelImage li = new LoadLevelImage(i);
            if (!li.Downloaded())
            {
                PolyPersistantWWW.Download(li.level.ToString(), li.imageURL, new PolyPersistantWWWResult(ImageDownloadResult));
            }

            levelImages.Add(li);
            for (int j = 1; j < 4; j++)
            {
                string key = "level-" + i.ToString() + "-" + j.ToString();
                LevelData ld = new LevelData(key);
                levelData.Add(ld);
            }
        }

        //always unlock the first level
        levelData[0].SetAvailable(true);
        // Level 1 easy is made available and unlocked on every first initialisation, whatever is
        // stored, and the prefs are then flushed.
        levelData[0].SetUnlocked(true);
        PolyPrefs.Flush();
    }

    public static void UpdateLevelData()
    {

    }

    /// <summary>
    /// Downloads a bundle through the shared www request, showing the URL and any error text. On
    /// success it loads every asset of the bundle and opens the scene "level-2-1", whatever URL was
    /// given.
    /// </summary>
    IEnumerator DownloadAndCache(string levelURL, int version)
    {

        // Start the download
        www = WWW.LoadFromCacheOrDownload(levelURL, version);
        address.text = levelURL;
        yield return www;
        if (www.error != null)
        {
            ret.text = "ERROR: " + www.error;
            yield break;
        }

        AssetBundle ab = www.assetBundle;
        ab.LoadAllAssets();
        Application.LoadLevel("level-2-1");

    }
    #endregion
    #region IGenericButton implementation

    /// <summary>
    /// Two separate if chains run in turn, so "messageok" is handled and still passes through the
    /// later checks. Every path except the early return for a locked medium or hard entry ends by
    /// playing the click sound.
    /// </summary>
    public void ButtonClicked(GenericButtonInterface gbi)
    {
        if (gbi.strValue == "messageok")
        {
            messageBoxRoot.gameObject.SetActive(false);
            unlockMessage.SetActive(false);
            underConstructionMessage.SetActive(false);
            downloadMessageRoot.SetActive(false);
            preparingLevelMessageRoot.SetActive(false);
            networkErrorMessageRoot.SetActive(false); 
        }
        if (gbi.strValue == "easy")
        {
            // Easy needs no lock or availability check here, because LevelClicked opens the
            // difficulty box only when the easy entry is unlocked and available.
            StartCoroutine(WaitLoadLevel(levelSelected, 1, true, true));
        }
        else if (gbi.strValue == "medium")
        {
            // (levelSelected - 1) * 3 + 1 is the medium entry. A locked entry makes the button do
            // nothing, not even play the click sound.
            if (levelData[(levelSelected - 1) * 3 + 1].Unlocked() == false)
            {
                return;
            }
            if (levelData[(levelSelected - 1) * 3 + 1].Available() == false)
            {
                underConstructionMessage.SetActive(true);
                difficultyBox.gameObject.SetActive(false);
                messageBoxRoot.gameObject.SetActive(true);
                messageBoxOKButton.SetActive(true);
            }
            else
            {
                StartCoroutine(WaitLoadLevel(levelSelected, 2, true, true));
            }
        }
        else if (gbi.strValue == "hard")
        {

            if (levelData[(levelSelected - 1) * 3 + 2].Unlocked() == false)
            {
                return;
            }
            if (levelData[(levelSelected - 1) * 3 + 2].Available() == false)
            {
                underConstructionMessage.SetActive(true);
                difficultyBox.gameObject.SetActive(false);
                messageBoxRoot.gameObject.SetActive(true);
                messageBoxOKButton.SetActive(true);
            }
            else
            {
                StartCoroutine(WaitLoadLevel(levelSelected, 3, true, true));
            }
        }
        else if (gbi.strValue == "downloadconfirm")
        {
            confirmLevelDownload.gameObject.SetActive(false);
            cancelActiveDownload.SetActive(true);
            // Replays the load that raised the confirmation. alreadyShowedConfirm is now true, so
            // WaitLoadLevel goes on to the download.
            StartCoroutine(WaitLoadLevel(lastLevelID, lastDifficultyID, lastShowProgress, lastShowLoadScreen));
        }
        else if (gbi.strValue == "downloadcancel")
        {
            confirmLevelDownload.gameObject.SetActive(false);
        }

        if (gbi.strValue == "difficulty-background")
        {
            difficultyBox.gameObject.SetActive(false);
        }
        else if (gbi.strValue == "errorok")
        {
            generalError.gameObject.SetActive(false);
        }
        else if (gbi.strValue == "gameupdateok")
        {
            gameUpdateRequired.gameObject.SetActive(false);
        }
        else if (gbi.strValue == "hangar")
        {
            StartCoroutine(GoBackToShipSelect());
        }
        else if (gbi.strValue == "cancelactivedownload")
        {
            // Raises downloadCanceled so the waiting load coroutine exits if it resumes, and
            // disposes the request so Update stops drawing progress.
            downloadMessageRoot.SetActive(false);
            cancelActiveDownload.SetActive(false);
            messageBoxRoot.gameObject.SetActive(false);
            clickSoundAS.Play();
            downloadCanceled = true;
            if (www != null)
            {
                www.Dispose();
                www = null;
            }
        }
        clickSoundAS.Play();
    }

    #region StaticImageDownload
    /// <summary>
    /// Callback for the load image downloads started in InitLevelData; id is the level number as
    /// text, and a match stores the bytes and sets the downloaded flag. A null request or an error
    /// only logs, so the flag stays false and the next first initialisation starts the download
    /// again.
    /// </summary>
    public static void ImageDownloadResult(string id, WWW www)
    {
        if (www == null || (!string.IsNullOrEmpty(www.error)))
        {
            Debug.LogError("SOMETHING WENT WRONG: " + (www == null ? "no request" : www.error));
        }
        else
        {
            for (int i = 0; i < levelImages.Count; i++)
            {

                if (levelImages[i].level.ToString() == id)
                {
                    levelImages[i].SetImgData(www.bytes);
                    break;
                }
            }
            if (www!= null) 
            {
                www.Dispose();
                www = null;
            }
        }
    }
    #endregion
    IEnumerator GoBackToShipSelect() {
        // Waits half a second before opening the shipselect scene.
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel("shipselect");
    }

    /// <summary>
    /// Runs in two passes. With showProgress true it fetches the entry's bundle, asking for
    /// confirmation first when the bundle is not cached, and on success starts itself again with
    /// showProgress false. That second pass shows the load image, clears the entry's New and
    /// Updated flags and opens the scene. The entry index is (lvlid - 1) * 3 + (difficulty - 1), so
    /// level 4 hard gives 11.
    /// </summary>
    IEnumerator WaitLoadLevel(int lvlid, int difficulty, bool showProgress, bool showLoadScreen)
    {
        // Stored before the delay so "downloadconfirm" can restart exactly this call.
        lastLevelID = lvlid;
        lastDifficultyID = difficulty;
        lastShowProgress = showProgress;
        lastShowLoadScreen = showLoadScreen;
        yield return new WaitForSeconds(0.6f);
        if (showProgress)
        {
            // Level 1 easy takes no download path: it shows the preparing message and goes
            // straight to the second pass.
            if (lvlid == 1 && difficulty == 1) {

                difficultyBox.gameObject.SetActive(false);
                cancelActiveDownload.SetActive(false);
                messageBoxRoot.ResetToBeginning();
                messageBoxRoot.PlayForward();
                messageBoxRoot.gameObject.SetActive(true);
                preparingLevelMessageRoot.SetActive(true);
                messageBoxOKButton.SetActive(false);
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(WaitLoadLevel(lvlid,difficulty,false,true));
            }
            else {
                bool wasInCache = false;
                string urlToUse = levelData[(lvlid - 1) * 3 + (difficulty - 1)].URL();
                int versionToUse = levelData[(lvlid - 1) * 3 + (difficulty - 1)].Version();
                uint crcToUse = levelData[(lvlid - 1) * 3 + (difficulty - 1)].CRC();
                debugLabel.text = "address : " + urlToUse + " : " + versionToUse;
                // Caching.IsVersionCached checks Unity's bundle cache for this URL and version,
                // which decides whether to ask before downloading.
                wasInCache = Caching.IsVersionCached(urlToUse, versionToUse);
                
                    messageBoxRoot.gameObject.SetActive(true);
                    difficultyBox.gameObject.SetActive(false);
                    messageBoxOKButton.SetActive(false);
                    debugLabel.text = "WAS IN CACHE: " + wasInCache;
                    if (!wasInCache) {
                        // The first uncached attempt after a click only opens the confirmation and
                        // ends. The confirm button then restarts this coroutine with the same
                        // arguments.
                        if (!alreadyShowedConfirm) {
                            confirmLevelDownload.gameObject.SetActive(true);
                            cancelActiveDownload.SetActive(false);
                            confirmLevelDownload.ResetToBeginning();
                            confirmLevelDownload.PlayForward();
                            downloadMessageRoot.SetActive(false);
                            messageBoxRoot.gameObject.SetActive(false);
                            difficultyBox.gameObject.SetActive(false);
                            alreadyShowedConfirm = true;
                            yield break;
                        }
                        else {
                            downloadMessageRoot.SetActive(true);
                            cancelActiveDownload.SetActive(true);
                        }
                    }
                    else {

                        preparingLevelMessageRoot.SetActive(true);
                        cancelActiveDownload.SetActive(false);
                    }
                

                // The previous bundle is unloaded together with its loaded objects before the next
                // download, since only one bundle is kept in curAssetBundle.
                if (curAssetBundle != null)
                {
                    curAssetBundle.Unload(true);
                    curAssetBundle = null;
                }

                downloadCanceled = false;
                // Version and CRC come from the entry. Raising the stored version makes the next
                // load fetch the bundle again instead of using the cached copy.
                www = WWW.LoadFromCacheOrDownload(urlToUse, versionToUse, crcToUse);

                yield return www;

                // A cancel during the download ends the coroutine here, before the disposed
                // request is read.
                if (downloadCanceled == true)
                {
                    yield break;
                }
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("Error in Downloading level: " + www.error);
                    ret.text = "ERROR: " + www.error;
                    debugLabel.text = "ER*: " + www.error;
                    if (www.error != null)
                    {
                        // Errors are sorted by their text. Anything not matching 404, resolve,
                        // malformed or scripts counts as a general failure: it increments the
                        // stored levelLoadErrorCount, empties the bundle cache so the next try
                        // downloads afresh, and stops.
                        if (!www.error.Contains("404") && !www.error.Contains("resolve") && !www.error.Contains("malformed") && !www.error.Contains("scripts"))
                        {
                            int curErrCount = PolyPrefs.GetInt("levelLoadErrorCount");
                            curErrCount += 1;
                            PolyPrefs.SetInt("levelLoadErrorCount", curErrCount);
                            generalError.gameObject.SetActive(true);
                            generalError.ResetToBeginning();
                            generalError.PlayForward();
                            preparingLevelMessageRoot.SetActive(false);
                            downloadMessageRoot.SetActive(false);
                            confirmLevelDownload.gameObject.SetActive(false);
                            preparingLevelMessageRoot.SetActive(false);
                            downloadMessageRoot.SetActive(false);
                            messageBoxRoot.gameObject.SetActive(false);
                            cancelActiveDownload.SetActive(false);
                            Caching.CleanCache();
                            yield break;
                        }
                    }

                    if (www.error != null)
                    {
                        // Address, missing-file and malformed errors show the network error box
                        // with its OK button; a scripts error asks for a game update instead.
                        if (www.error.Contains("malformed") || www.error.Contains("resolve") || www.error.Contains("404"))
                        {
                            preparingLevelMessageRoot.SetActive(false);
                            confirmLevelDownload.gameObject.SetActive(false);
                            downloadMessageRoot.SetActive(false);
                            networkErrorMessageRoot.SetActive(true);
                            messageBoxOKButton.SetActive(true);
                            preparingLevelMessageRoot.SetActive(false);
                            downloadMessageRoot.SetActive(false);
                            confirmLevelDownload.gameObject.SetActive(false);
                            preparingLevelMessageRoot.SetActive(false);
                            downloadMessageRoot.SetActive(false);
                            messageBoxRoot.gameObject.SetActive(true);
                            cancelActiveDownload.SetActive(false);
                        }
                        else if (www.error.Contains("scripts"))
                        {
                            gameUpdateRequired.gameObject.SetActive(true);
                            gameUpdateRequired.ResetToBeginning();
                            gameUpdateRequired.PlayForward();
                            preparingLevelMessageRoot.SetActive(false);
                            downloadMessageRoot.SetActive(false);
                            confirmLevelDownload.gameObject.SetActive(false);
                            preparingLevelMessageRoot.SetActive(false);
                            downloadMessageRoot.SetActive(false);
                            messageBoxRoot.gameObject.SetActive(false);
                            cancelActiveDownload.SetActive(false);
                        }
                        
                    }
                }
                else
                {
                    try
                    {
                        // A null or unusable bundle throws here. The catch empties the cache and
                        // shows the general error instead of opening a scene.
                        curAssetBundle = www.assetBundle;
                        curAssetBundle.LoadAllAssets();
                        debugLabel.text = "after loadall";
                    } catch

                    {
                        Debug.LogError("Asset bundle not valid");
                        Caching.CleanCache();
                        downloadMessageRoot.SetActive(false);
                        confirmLevelDownload.gameObject.SetActive(false);
                        preparingLevelMessageRoot.SetActive(false);
                        messageBoxRoot.gameObject.SetActive(false);
                        cancelActiveDownload.gameObject.SetActive(false);
                        generalError.gameObject.SetActive(true);
                        generalError.ResetToBeginning();
                        generalError.PlayForward();
                        yield break;
                    }
                    // With the bundle's assets loaded, the second pass shows the load screen and
                    // opens the scene.
                    StartCoroutine(WaitLoadLevel(lvlid, difficulty, false, true));
                }
            }
        }

        else
        {

            // Picks the level's stored load image, or the default texture when none was
            // downloaded.
            if (showLoadScreen)
            {
                byte[] imgbytes = null;
                for (int i = 0; i < levelImages.Count; i++)
                {
                    if (levelImages[i].level.ToString() == lvlid.ToString())
                    {
                        imgbytes = levelImages[i].LoadImageBytes();
                    }
                }

                if (imgbytes != null && imgbytes.Length > 0)
                {
                    // The 1024 square size is only a starting size, because LoadImage resizes the
                    // texture to the PNG's own dimensions.
                    Texture2D loadImage = new Texture2D(1024, 1024);
                    loadImage.LoadImage(imgbytes);
                    // The texture is set on the atlas's shared material, so every sprite drawn
                    // with that material shows it.
                    loadSprite.atlas.spriteMaterial.mainTexture = loadImage;
                }
                else
                {
                    loadSprite.atlas.spriteMaterial.mainTexture = defaultLoadImage;
                }
                loadSprite.MarkAsChanged();
                levelLoadTween.gameObject.SetActive(true);
                levelLoadTween.ResetToBeginning();
                levelLoadTween.PlayForward();
            }
            // Playing an entry clears its New and Updated badges.
            levelData[(lvlid - 1) * 3 + (difficulty - 1)].SetNew(false);
            levelData[(lvlid - 1) * 3 + (difficulty - 1)].SetUpdated(false);
            PolyPersistMusic.StopSong("mainmenumusic");
            yield return new WaitForSeconds(1.0f);
            // The watchdog is started just before the scene load.
            StartCoroutine(WatchLevelLoad());
            // Scene names follow the levelData keys; for example, level 2 medium opens
            // "level-2-2".
            Application.LoadLevel("level-" + lvlid.ToString() + "-" + difficulty.ToString());
            if (lvlid == 1 && difficulty == 1) {
                Application.LoadLevel("level-1-1");
            }
        }
    }

    /// <summary>
    /// Acts as a watchdog for the scene load. If this object is still running ten seconds after the
    /// load began, the load is treated as failed: the bundle cache is emptied and the general error
    /// replaces the load screen.
    /// </summary>
    IEnumerator WatchLevelLoad()
    {
        yield return new WaitForSeconds(10.0f);
        Debug.LogError("Watch load expired, something went wrong in load level");
        Caching.CleanCache();
        levelLoadTween.ResetToBeginning();
        levelLoadTween.gameObject.SetActive(false);
        downloadMessageRoot.SetActive(false);
        confirmLevelDownload.gameObject.SetActive(false);
        preparingLevelMessageRoot.SetActive(false);
        messageBoxRoot.gameObject.SetActive(false);
        cancelActiveDownload.gameObject.SetActive(false);
        generalError.gameObject.SetActive(true);
        generalError.ResetToBeginning();
        generalError.PlayForward();
    }
    #endregion
}
