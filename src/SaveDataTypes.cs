/*
 * Plain data classes stored inside PlayerCustomData and serialized with it; BikeData adds
 * per-property upgrade counts to the shared bought and in-use flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameItemData
{
    public string constId = "Role1";
    public bool isBought = false;
    public bool isInUse = false;
}

public class BikeData:GameItemData
{
    public Dictionary<string,int> upgradeInfoDict = new Dictionary<string,int>();

}

public class AdvConfigData
{
    public int curAdvShowCounter = 0;
    public int curAdvTypeIndex = 0;
    public List<AdvType> advList = new List<AdvType>();
    /// <summary>
    /// Number of skipped opportunities before each ad is shown.
    /// </summary>
    public int advInterval = 2;
}

public class SignUpRewardData
{
    public int value;
    public string type = "";
    public string subType = "";
    public bool isChecked = false;
    public int day = 1;//1-7

}
