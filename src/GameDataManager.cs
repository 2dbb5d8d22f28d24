/*
 * Persistent singleton that holds the player's saved data and shared game services. Awake
 * registers the first instance, runs myInit and keeps that instance across scenes, while later
 * copies destroy themselves. myInit starts Firebase and Facebook, loads or creates the player data
 * kept in PlayerPrefs, and caches the property components of the bike and role prefabs. Most
 * accessors change only the in-memory data, so callers persist it with savePlayerCustomData, which
 * getFreeGold and the ad reward path already call. The class also offers time formatting and angle
 * helpers.
 */
using Facebook.Unity;
using Firebase;
using Firebase.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameDataManager : MonoBehaviour
{
    [HideInInspector]
    public bool isDebug;
    /// <summary>
    /// When true, saved player data is AES-encrypted with defaultPlayerId as the key; loading and
    /// saving must agree on this flag or the stored string cannot be read back.
    /// </summary>
    private bool useEncryption=true;
    [HideInInspector]
    public string curLanguage = "en";
    public GameMode curGameMode;
    public GameConsole mGameConsole;
    [HideInInspector]
    public bool useKeyboard;
    private string defaultPlayerId= "REPLACE_WITH_32_CHAR_AES_KEY____";
    [HideInInspector]
    public MyGameManager mMyGameManager;
    [HideInInspector]
    public bool useAd;

    public static GameDataManager Instance;
    public static bool hasPlayedLogoMovie = false;
    public static float yToZScale = 100f;
    public bool bDontDestroyOnLoad = true;
    public PlayerCustomData mPlayerCustomData;
    public MyGameConfig mMyGameConfig;
    public MySoundManager mMySoundManager;

    [HideInInspector]
    public MapManager mMapManager;

    public MyAdvManager mMyAdvManager;

    public NetWorkTime mNetWorkTime;

    /// <summary>
    /// Caches of prefab property components keyed by Bike1 to Bike6 and Role1 to Role6.
    /// </summary>
    private Hashtable bikeConstDataDict;
    private Hashtable roleConstDataDict;


    private void myInit()
    {
        isDebug = false;
        // The debug console object follows isDebug, which is forced off here.
        mGameConsole.gameObject.SetActive(isDebug);

        useAd = true;
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent("GameInitEvent");
            }
            else
            {
                Debug.LogError(System.String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                // Firebase Unity SDK is not safe to use here.
            }
        });


        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }

        Application.targetFrameRate = 60;

        if (PlayerPrefs.HasKey("PlayerCustomData"))
        {
            string tmpStr = PlayerPrefs.GetString("PlayerCustomData");
            string tmpStr2;
            if (useEncryption)
            {
                // Decrypts with the same key that savePlayerCustomData encrypts with.
                tmpStr2 = MyEncryption.AesDecrypt(tmpStr, defaultPlayerId);
            }
            else
            {
                tmpStr2 = tmpStr;
            }
            mPlayerCustomData = PlayerCustomData.CreateFromJSON(tmpStr2);
        }
        else
        {
            mPlayerCustomData = new PlayerCustomData();
            mPlayerCustomData.initDataForNewUser();
            // StartCoroutine runs the body up to its first yield at once, so nextFreeGoldTime is 0
            // and saved before the save below; a new user can claim free gold immediately.
            StartCoroutine(initGetNextFreeGoldTimeForNewUser());
            savePlayerCustomData();
        }

        bikeConstDataDict = new Hashtable();
        roleConstDataDict = new Hashtable();

        // Ids without a prefab are skipped, so later lookups for them return null from the
        // Hashtable; each cached prefab's data gets myInit once here.
        for (int i=1;i <= 6;i++)
        {
            string tmpIdStr = "Bike" + i;
            GameObject tmpResource = Resources.Load<GameObject>("prefabs/bikes/" + tmpIdStr);
            if (tmpResource)
            {
                BikePropData tmpBikeData = tmpResource.GetComponent<BikePropData>();
                tmpBikeData.myInit();
                bikeConstDataDict.Add( tmpIdStr, tmpBikeData);
            }
        }

        for (int i = 1; i <= 6; i++)
        {
            string tmpIdStr = "Role" + i;
            GameObject tmpResource = Resources.Load<GameObject>("prefabs/roles/" + tmpIdStr);
            if (tmpResource)
            {
                RolePropData tmpRolePropData = tmpResource.GetComponent<RolePropData>();
                tmpRolePropData.myInit();
                roleConstDataDict.Add( tmpIdStr, tmpRolePropData);
            }
        }
        mMySoundManager.myInit();
    }

    private void InitializeInstance()
    {
        // Already registered as the singleton, so there is nothing to do.
        if (Instance != null & Instance == this)
        {
            return;
        }
        if (bDontDestroyOnLoad)
        {
            if (Instance == null)
            {
                Instance = this;
                myInit();
                DontDestroyOnLoad(gameObject); //don't destroy current object on loading new scene
            }
            else
            {
                // A second copy arriving with a new scene is removed, so myInit runs once for the
                // kept instance.
                Destroy(gameObject);
            }
        }
        else
        {
            // Without DontDestroyOnLoad, each instance simply takes over Instance and myInit is
            // not run.
            Instance = this;
        }
    }

    void Awake()
    {
        InitializeInstance();
    }

    public void savePlayerCustomData()
    {
        // Serializes the whole player data, encrypts it if enabled, and writes it under the
        // PlayerCustomData key.
        string tmpStr = mPlayerCustomData.getJsonString();
        string tmpStr2;
        if (useEncryption)
        {
            tmpStr2 = MyEncryption.AesEncryption(tmpStr, defaultPlayerId);
        }
        else
        {
            tmpStr2 = tmpStr;
        }
        PlayerPrefs.SetString("PlayerCustomData", tmpStr2);
    }

    public void deletePlayerCustomData()
    {
        PlayerPrefs.DeleteKey("PlayerCustomData");
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        // Facebook calls this when its UI covers the game; a timeScale of 0 freezes physics and
        // time-based updates until the game is shown again.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    IEnumerator initGetNextFreeGoldTimeForNewUser()
    {
        mPlayerCustomData.nextFreeGoldTime = 0;
        savePlayerCustomData();
        yield return null;
    }

    public BikePropData getBikePropData(string bikeId)
    {
        return (BikePropData)bikeConstDataDict[bikeId];
    }

    public RolePropData getRolePropData(string tmpId)
    {
        return (RolePropData)roleConstDataDict[tmpId];
    }

    public BikeData getBikeData(string bikeId)
    {
        return mPlayerCustomData.getBikeData(bikeId);
    }

    public float getScoreRecord(GameMode tmpMode)
    {
        // Modes with no record yet report 0.
        if (mPlayerCustomData.scoreRecordDict.ContainsKey(tmpMode))
        {
            return mPlayerCustomData.scoreRecordDict[tmpMode];
        }
        return 0;
    }

    public void setScoreRecord(float tmpValue, GameMode tmpMode)
    {
        // Overwrites the stored value without comparing, so deciding whether it is a new best is
        // up to the caller.
        mPlayerCustomData.scoreRecordDict[tmpMode] = tmpValue;
    }

    public bool getSoundStatus()
    {
        return mPlayerCustomData.soundIsOn;
    }

    public void setSoundStatus(bool isOn)
    {
        mPlayerCustomData.soundIsOn = isOn;
    }

    public int getGoldAmount()
    {
        return mPlayerCustomData.goldAmount;
    }

    public void setGoldAmount(int newValue)
    {
        mPlayerCustomData.goldAmount = newValue;
    }

    public void spendGold(int spendValue)
    {
        // Subtracts without a floor check and, unlike addGold, does not broadcast
        // goldAmountChanged.
        mPlayerCustomData.goldAmount -= spendValue;
    }

    public void addGold(int addValue)
    {
        mPlayerCustomData.goldAmount += addValue;
        // Listeners hear goldAmountChanged after the amount changes; nothing is saved here.
        EventCenter.Broadcast(EventType.goldAmountChanged);
    }

    public bool hasGotValidWebTime()
    {
        // Free gold and sign-up rewards need a network time that has been set; without one they do
        // nothing.
        return (mNetWorkTime.hasSetGameStartTime) && mNetWorkTime.isWebTime;
    }

    public void getFreeGold()
    {

        if (hasGotValidWebTime())
        {
            // Sets the next claim time from network time, so changing the device clock does not
            // shorten the wait; GetGoldView counts down to this value.
            mPlayerCustomData.nextFreeGoldTime = mNetWorkTime.curTime + mMyGameConfig.getFreeGoldInterval();
            Instance.mMySoundManager.playSoundEffect("purchaseSuccess", true);
            addGold(mMyGameConfig.freeGoldAmount);
            savePlayerCustomData();
        }

    }

    /// <summary>
    /// Records the claim date and grants the current reward but does not advance to the next one,
    /// which updateSignUpRewardData does separately; nothing is saved here.
    /// </summary>
    public void getSignUpReward(float mulFac=1)
    {
        if (hasGotValidWebTime())
        {
            mPlayerCustomData.hasSetLastSignUpRewardDateTime = true;
            mPlayerCustomData.lastSignUpRewardDateTime = mNetWorkTime.curDateTime;

            SignUpRewardData tmpData = mPlayerCustomData.getCurSignUpRewardData();
            dealWithSignUpReward(tmpData, mulFac);
        }
    }

    public void updateSignUpRewardData()
    {
        mPlayerCustomData.needLoopSignUpReward = mPlayerCustomData.addCurSignUpRewardIndex();
    }

    void dealWithSignUpReward(SignUpRewardData tmpData, float mulFac=1)
    {
        if (tmpData.type == "gold")
        {
            Instance.mMySoundManager.playSoundEffect("purchaseSuccess", true);
            // Only gold is multiplied, and the product is truncated, so 33 with a mulFac of 1.5
            // gives 49.
            addGold((int)(tmpData.value * mulFac));
        }
        else if (tmpData.type == "bike")
        {
            // subType builds the same BikeN and RoleN ids that the prefab caches use.
            mPlayerCustomData.buyBike("Bike"+tmpData.subType);
        }
        else if (tmpData.type == "role")
        {
            mPlayerCustomData.buyRole("Role" + tmpData.subType);
        }

        // Set for every type, including types not matched above.
        tmpData.isChecked = true;
    }

    public string getTimeStringWithTime(float tmpTime)
    {
        int seconds = (int)tmpTime;
        // Hundredths of a second: 3.5 gives 350 - 300 = 50, formatted as 03'50, while
        // getTimeStringWithTime2 gives 3'50 without padding the seconds.
        int msecond = ((int)(tmpTime * 100)) - (seconds * 100);
        return string.Format("{0:D2}'{1:D2}", seconds, msecond);
    }

    public string getTimeStringWithTime2(float tmpTime)
    {
        int seconds = (int)tmpTime;
        int msecond = ((int)(tmpTime * 100)) - (seconds * 100);
        return string.Format("{0:D}'{1:D2}", seconds, msecond);
    }

    public string getTimeStringWithTime3(float tmpTime)
    {
        float tmpSeconds = tmpTime;
        // Splits seconds into hours, minutes and seconds, so 3725 gives 01:02:05; fractions of a
        // second are dropped.
        int hours = (int)(tmpSeconds / 3600);
        float tmpSeconds2 = tmpSeconds - hours * 3600;
        int minutes = (int)(tmpSeconds2 / 60);
        int seconds = (int)(tmpSeconds2 - minutes * 60);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    public float getAngleWithMinAngle(float tmpAngle, float minAngle = -180)
    {
        // Shifts the angle by whole turns into the range minAngle to minAngle + 360: with the
        // default, 370 becomes 10 and -200 becomes 160.
        for (float maxAngle = minAngle + 360; tmpAngle > maxAngle; tmpAngle -= 360)
        {
        }

        for (; tmpAngle < minAngle; tmpAngle += 360)
        {
        }

        return tmpAngle;
    }

    public float getVectorAngle(Vector2 from, Vector2 to)
    {
        float tmpAngle = Vector2.Angle(from, to);
        // Vector2.Angle is unsigned (0 to 180), and the sign comes only from to.y, so from (1,0)
        // to (0,-1) gives -90.
        if (to.y < 0)
        {
            tmpAngle = -tmpAngle;
        }
        return tmpAngle;
    }

    public void pauseTheUnityEditor()
    {
    }

    public bool onBtnClicked()
    {
        // Always reports the button as usable after playing the click sound.
        bool canUseBtn = true;
        mMySoundManager.playSoundEffect("commonBtnClick", true);
        return canUseBtn;
    }

    public void myDebug(string msg)
    {
        mGameConsole.printMsg(msg);
    }
}
