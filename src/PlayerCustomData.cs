/*
 * Holds the player's saved profile: owned and selected bikes and roles, ad pacing, daily sign-up
 * rewards, gold, records and settings. The profile is written to and read from JSON with
 * Newtonsoft. initDataForNewUser fills a fresh profile, and the other methods change it in place
 * using the ids it created, since the dictionary indexers throw on unknown keys. Sign-up rewards
 * are read from one list through a base offset plus a 0–6 day index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class PlayerCustomData
{
    public Dictionary<string, BikeData> bikeDataDict = new Dictionary<string, BikeData>();
    public Dictionary<string, GameItemData> roleDataDict = new Dictionary<string, GameItemData>();
    public Dictionary<string, AdvConfigData> advDataDict = new Dictionary<string, AdvConfigData>();
    public List<SignUpRewardData> signUpRewardDataList = new List<SignUpRewardData>();
    public int goldAmount =0;
    public string curUsingBikeId = "Bike1";
    public string curUsingRoleId = "Role1";
    public Dictionary<GameMode, float> scoreRecordDict = new Dictionary<GameMode, float>();
    public float scoreRecord = 0;
    public double nextFreeGoldTime;
    public int freeGoldTimeIntervalIndex = 0;
    public bool soundIsOn = true;
    public bool needLoopSignUpReward = false;
    public bool hasSetLastSignUpRewardDateTime = false;
    public DateTime lastSignUpRewardDateTime;
    public int curSignUpRewardIndex = 0;
    public int curSignUpRewardBaseIndex = 0;
    public bool allTutorFinished = false;
    /// <summary>
    /// As a private field, this is neither saved nor restored by JsonConvert's default settings, so
    /// it only matters during initDataForNewUser.
    /// </summary>
    int initGoldForNewPlayer = 0;

    /// <summary>
    /// The object is constructed before JSON values are applied, so properties missing from the
    /// string keep their initializer values.
    /// </summary>
    public static PlayerCustomData CreateFromJSON(string jsonString)
    {
        return JsonConvert.DeserializeObject<PlayerCustomData>(jsonString);
    }


    public string getJsonString()
    {
        return JsonConvert.SerializeObject(this);
    }

    public void initDataForNewUser()
    {
        if (GameDataManager.Instance.isDebug)
        {
            this.initGoldForNewPlayer = 90000;
        }

        // Creates Bike1 to Bike6; only Bike6 starts bought, in use and selected, which replaces
        // the Bike1 default of curUsingBikeId.
        for (int i = 1; i <= 6; i++)
        {
            string key = "Bike" + i;
            BikeData tmpData = new BikeData();

            if (i == 6)
            {
                tmpData.isBought = true;
                tmpData.isInUse = true;
                curUsingBikeId = key;
            }
            else
            {
                tmpData.isBought = false;
                tmpData.isInUse = false;
            }
            
            
            tmpData.constId = key;
            // Dictionary.Add throws on a repeated key, so running this on a profile that is
            // already filled fails.
            bikeDataDict.Add(key, tmpData);
        }

        for (int i = 1; i <= 6; i++)
        {
            string key = "Role" + i;
            GameItemData tmpData = new GameItemData();

            if (i == 6)
            {
                tmpData.isBought = true;
                tmpData.isInUse = true;
                curUsingRoleId = key;
            }
            else
            {
                tmpData.isBought = false;
                tmpData.isInUse = false;
            }


            tmpData.constId = key;
            roleDataDict.Add(key, tmpData);
        }


        // A new user starts with 0 gold, or 90000 in debug mode.
        goldAmount = this.initGoldForNewPlayer;

        this.initAdvDataForNewUser();

        this.initSignUpRewardDataForNewUser();

    }

    void initAdvDataForNewUser()
    {
        AdvConfigData tmpData1 = new AdvConfigData();
        tmpData1.advList.Add(AdvType.videoPage);
        tmpData1.advList.Add(AdvType.picPage);
        advDataDict.Add("AdForUpgrade", tmpData1);

        AdvConfigData tmpData2 = new AdvConfigData();
        tmpData2.advList.Add(AdvType.videoPage);
        tmpData2.advList.Add(AdvType.picPage);
        advDataDict.Add("AdForGameEnd", tmpData2);
    }


    void initSignUpRewardDataForNewUser()
    {
        this.signUpRewardDataList = GameDataManager.Instance.mMyGameConfig.getSignUpRewardDataListForNewUser();
      
    }


    public SignUpRewardData getCurSignUpRewardData()
    {
        
        // With base 7 and index 3 this reads element 10, so the list must hold at least base + 7
        // entries.
        return signUpRewardDataList[this.curSignUpRewardBaseIndex + curSignUpRewardIndex];
    }

    public SignUpRewardData getSignUpRewardDataForIndex(int index)
    {
        return signUpRewardDataList[this.curSignUpRewardBaseIndex + index];
    }

    /// <summary>
    /// Advances the day index through 0–6 and wraps to 0 after the seventh day, returning true on
    /// the wrap. The first wrap moves the base from 0 to 7; later wraps keep it at 7, so the second
    /// week of rewards repeats.
    /// </summary>
    public bool addCurSignUpRewardIndex()
    {
        bool isLoopBack = false;
        this.curSignUpRewardIndex ++;
        if (curSignUpRewardIndex >= 7)
        {
            this.curSignUpRewardIndex = 0;
            isLoopBack = true;
            if (curSignUpRewardBaseIndex == 0)
            {
                curSignUpRewardBaseIndex = 7;
            }
        }
        
        return isLoopBack;
    }



    public BikeData getBikeData(string bikeId)
    {
        return this.bikeDataDict[bikeId];
    }

    public void buyBike(string bikeId)
    {
        this.getBikeData(bikeId).isBought = true;
    }

    /// <summary>
    /// The old selection's flag is cleared before the new one is set, so using the current id again
    /// leaves it in use.
    /// </summary>
    public void useBike(string bikeId)
    {
        this.getBikeData(curUsingBikeId).isInUse = false;
        this.getBikeData(bikeId).isInUse = true;
        this.curUsingBikeId = bikeId;
    }

    /// <summary>
    /// Counts upgrades per property name, starting at 1 for the first upgrade.
    /// </summary>
    public void upgradeBike(string bikeId, string propName)
    {
        BikeData tmpData = this.getBikeData(bikeId);
        if (tmpData.upgradeInfoDict.ContainsKey(propName))
        {
            tmpData.upgradeInfoDict[propName] += 1;
        }
        else
        {
            tmpData.upgradeInfoDict[propName] = 1;
        }
    }

    public GameItemData getRoleData(string tmpId)
    {
        return this.roleDataDict[tmpId];
    }

    public void buyRole(string tmpId)
    {
        this.getRoleData(tmpId).isBought = true;
    }

    public void useRole(string tmpId)
    {
        this.getRoleData(curUsingRoleId).isInUse = false;
        this.getRoleData(tmpId).isInUse = true;
        this.curUsingRoleId = tmpId;
    }

    public void resetAdvShowCounter(string advKey)
    {
        // The indexer throws on an unknown key, so the null check only guards against a stored
        // null value.
        AdvConfigData tmpData = this.advDataDict[advKey];
        if (tmpData != null)
        {
            tmpData.curAdvShowCounter = 0;
        }
    }

    /// <summary>
    /// Each call counts one opportunity. With advInterval 2, calls return none, none, then an ad,
    /// and the ads cycle through advList in order.
    /// </summary>
    public AdvType getAdvTypeToShowIfPossible(string advKey)
    {
        AdvType ret = AdvType.none;

        AdvConfigData tmpData = this.advDataDict[advKey];
        if (tmpData != null)
        {
            
            if (tmpData.curAdvShowCounter < tmpData.advInterval)
            {
                tmpData.curAdvShowCounter++;
            }
            else
            {
                tmpData.curAdvShowCounter = 0;
                ret = tmpData.advList[tmpData.curAdvTypeIndex];
                tmpData.curAdvTypeIndex++;
                if(tmpData.curAdvTypeIndex>=tmpData.advList.Count)
                {
                    tmpData.curAdvTypeIndex = 0;
                }
            }

            

        }

        return ret;
    }

}
