/*
 * Holds the game's tunable numbers: the free-gold schedule and amounts, prop upgrade limits, bike
 * and role unlock order, and nitro gain and drain rates that appear as Inspector sliders.
 * getSignUpRewardDataListForNewUser builds the seven-day sign-in reward tables as a fresh list on
 * every call. getFreeGoldInterval hands out free-gold wait times by stepping through a fixed
 * schedule. The schedule position is not kept in this component; it lives in GameDataManager's
 * player data, so each call both reads and advances that shared value.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase;
using Firebase.Analytics;
using Facebook.Unity;
using Debug = UnityEngine.Debug;
using Newtonsoft.Json;

/// <summary>
/// 配置文件，还有一些数值
/// </summary>
public class MyGameConfig : MonoBehaviour
{
    #region 可控的数值，属于游戏逻辑配置
    /// <summary>
    /// 免费金币的间隔，单位：秒
    /// 默认60秒
    /// </summary>
    private double freeGoldInterval = 60;
    /// <summary>
    /// 免费金币的时间间隔的备选
    /// </summary>
    private double[] freeGoldIntervalArray = { 30, 60, 120, 180, 300, 600, 1200 };  //这里是时间间隔选项数组，时间不要太长,不然分享那个给的就不够多了,给的越多越好
    /// <summary>
    /// 调试用的免费金币的时间间隔的备选
    /// </summary>
    private double[] freeGoldIntervalArrayForDebug = { 5, 10, 20, 30, 60, 90, 100 };  //这里是时间间隔选项数组，时间不要太长,不然分享那个给的就不够多了,给的越多越好
    /// <summary>
    /// 每次的免费金币数量
    /// </summary>
    public int freeGoldAmount = 100;
    /// <summary>
    /// 看广告制造的金币数量
    /// </summary>
    public int goldByAdAmount = 200;    //看广告的话,总该给的多点把
    #endregion
    #region 不可调控的，属于规则内容
    /// <summary>
    /// 道具的最大升级次数
    /// </summary>
    [HideInInspector]
    public int propMaxUpgradeTime = 5;
    /// <summary>
    /// 道具升级的花费
    /// </summary>
    [HideInInspector]
    public int propUpgradeCost;

    /// <summary>
    /// 车子解锁的顺序
    /// </summary>
    [HideInInspector]
    public int[] bikeOrderArray = {05, 04, 02, 03, 00, 01 };
    /// <summary>
    /// 角色解锁的顺序
    /// </summary>
    [HideInInspector]
    public int[] roleOrderArray = { 05, 00, 01, 02, 03, 04 };                            
    #endregion

    #region 氮气消耗设置，这部分是调控部分
    /// <summary>
    /// Drain is in percent of nitro per second. The gain values below use the same 0 to 100 scale,
    /// and Range only limits the Inspector slider.
    /// </summary>
    [Header("氮气消耗速度")]
    [Range(0, 100)]
    public float nitroConsumeSpeed=7.5f;                //氮气消耗的速度,%/秒

    [Header("角色撞倒NPC")]
    [Range(0, 100)]
    public float nitroAddWhenHitNPC = 30;                   //撞倒NPC，增加的氮气

    [Header("角色飞跃障碍物")]
    [Range(0, 100)]
    public float nitroAddWhenFlyOver = 20;                  //飞跃障碍物，增加的氮气

    [Header("角色空翻")]
    [Range(0, 100)]
    public float nitroAddWhenRotate = 20;                   //空翻一次，增加的氮气

    /// <summary>
    /// This is the only gain applied per second of airtime. The other gains are granted once per
    /// event.
    /// </summary>
    [Header("角色滞空时间(每秒增加量）")]
    [Range(0, 100)]
    public float nitroAddWhenInAir = 10;                    //滞空状态，每秒增加的氮气

    [Header("吃金币")]
    [Range(0, 100)]
    public float nitroAddWhenGetGoldCoin = 1;               //吃到金币，增加的氮气

    [Header("吃到氮气道具")]
    [Range(0, 100)]
    public float nitroAddWhenGetNitroPack = 50;               //吃到氮气道具，增加的氮气

    [Header("通过检查点")]
    [Range(0, 100)]
    public float nitroAddWhenCrossCheckStation=30;              //通过检查点，增加的氮气
    #endregion


    #region 签到奖励数据
    /// <summary>
    /// Each call returns a new list, so changes made by a caller never affect the next call.
    /// </summary>
    public List<SignUpRewardData> getSignUpRewardDataListForNewUser()
    {
        #region 当是新用户的时候签到奖励的具体数据
        // One list holds both tables back to back. Indices 0 to 6 are the new-user days 1 to 7,
        // and indices 7 to 13 are the returning-user days 1 to 7. Because day numbers repeat,
        // callers must select a table by position, not by day.
        List<SignUpRewardData> signUpRewardDataList = new List<SignUpRewardData>();
        SignUpRewardData signUpRewardForNewUserData0 = new SignUpRewardData();
        signUpRewardForNewUserData0.day = 1;
        signUpRewardForNewUserData0.type = "gold";
        signUpRewardForNewUserData0.value = 200;
        signUpRewardDataList.Add(signUpRewardForNewUserData0);

        SignUpRewardData signUpRewardForNewUserData1 = new SignUpRewardData();
        signUpRewardForNewUserData1.day = 2;
        signUpRewardForNewUserData1.type = "gold";
        signUpRewardForNewUserData1.value = 400;
        signUpRewardDataList.Add(signUpRewardForNewUserData1);

        SignUpRewardData signUpRewardForNewUserData2 = new SignUpRewardData();
        signUpRewardForNewUserData2.day = 3;
        // Bike and role rewards carry their id as a string in subType and never set value. Readers
        // must branch on type before using value.
        signUpRewardForNewUserData2.type = "bike";
        signUpRewardForNewUserData2.subType = "5";
        signUpRewardDataList.Add(signUpRewardForNewUserData2);


        SignUpRewardData signUpRewardForNewUserData3 = new SignUpRewardData();
        signUpRewardForNewUserData3.day = 4;
        signUpRewardForNewUserData3.type = "gold";
        signUpRewardForNewUserData3.value = 600;
        signUpRewardDataList.Add(signUpRewardForNewUserData3);

        SignUpRewardData signUpRewardForNewUserData4 = new SignUpRewardData();
        signUpRewardForNewUserData4.day = 5;
        signUpRewardForNewUserData4.type = "gold";
        // A "goldPack" subType still pays the amount in value. It only marks the entry apart from
        // plain gold rows such as days 1, 2 and 4.
        signUpRewardForNewUserData4.subType = "goldPack";
        signUpRewardForNewUserData4.value = 1000;
        signUpRewardDataList.Add(signUpRewardForNewUserData4);

        SignUpRewardData signUpRewardForNewUserData5 = new SignUpRewardData();
        signUpRewardForNewUserData5.day = 6;
        signUpRewardForNewUserData5.type = "gold";
        signUpRewardForNewUserData5.subType = "goldPack";
        signUpRewardForNewUserData5.value = 1000;
        signUpRewardDataList.Add(signUpRewardForNewUserData5);

        SignUpRewardData signUpRewardForNewUserData6 = new SignUpRewardData();
        signUpRewardForNewUserData6.day = 7;
        signUpRewardForNewUserData6.type = "role";
        signUpRewardForNewUserData6.subType = "3";
        signUpRewardDataList.Add(signUpRewardForNewUserData6);
        #endregion

        #region 当是老用户的时候的签到信息
        // Every returning-user reward is gold, rising from 400 on day 1 to 2000 on day 7.
        SignUpRewardData signUpRewardData0 = new SignUpRewardData();
        signUpRewardData0.day = 1;
        signUpRewardData0.type = "gold";
        signUpRewardData0.value = 400;
        signUpRewardDataList.Add(signUpRewardData0);

        SignUpRewardData signUpRewardData1 = new SignUpRewardData();
        signUpRewardData1.day = 2;
        signUpRewardData1.type = "gold";
        signUpRewardData1.value = 600;
        signUpRewardDataList.Add(signUpRewardData1);

        SignUpRewardData signUpRewardData2 = new SignUpRewardData();
        signUpRewardData2.day = 3;
        signUpRewardData2.type = "gold";
        signUpRewardData2.subType = "goldPack";
        signUpRewardData2.value = 800;
        signUpRewardDataList.Add(signUpRewardData2);


        SignUpRewardData signUpRewardData3 = new SignUpRewardData();
        signUpRewardData3.day = 4;
        signUpRewardData3.type = "gold";
        signUpRewardData3.subType = "goldPack";
        signUpRewardData3.value = 1000;
        signUpRewardDataList.Add(signUpRewardData3);

        SignUpRewardData signUpRewardData4 = new SignUpRewardData();
        signUpRewardData4.day = 5;
        signUpRewardData4.type = "gold";
        signUpRewardData4.subType = "goldPack";
        signUpRewardData4.value = 1200;
        signUpRewardDataList.Add(signUpRewardData4);

        SignUpRewardData signUpRewardData5 = new SignUpRewardData();
        signUpRewardData5.day = 6;
        signUpRewardData5.type = "gold";
        signUpRewardData5.subType = "goldPack";
        signUpRewardData5.value = 1500;
        signUpRewardDataList.Add(signUpRewardData5);

        SignUpRewardData signUpRewardData6 = new SignUpRewardData();
        signUpRewardData6.day = 7;
        signUpRewardData6.type = "gold";
        signUpRewardData6.subType = "goldPack";
        signUpRewardData6.value = 2000;
        signUpRewardDataList.Add(signUpRewardData6);
        #endregion

        return signUpRewardDataList;
    }
    #endregion

    #region 生命周期函数
    private void Start()
    {

    }

    /// <summary>
    /// 获取下一个免费金币领取界面的时间间隔
    /// </summary>
    /// <returns></returns>
    public double getFreeGoldInterval()
    {
        // The slot index is stored in the player's custom data, so the position in the cycle is
        // shared with anything else that reads or resets it.
        int index = GameDataManager.Instance.mPlayerCustomData.freeGoldTimeIntervalIndex;
        // Debug mode reads the same slot from the shorter array, so slot 2 waits 20 seconds
        // instead of 120.
        if (GameDataManager.Instance.isDebug)
        {
            freeGoldInterval = freeGoldIntervalArrayForDebug[index];
        }
        else
        {
            freeGoldInterval = freeGoldIntervalArray[index];
        }
        index++;
        // The wrap point comes from the normal array's length, 7. Both arrays have seven entries,
        // so they must keep equal lengths for the debug lookup to line up.
        if (index >= freeGoldIntervalArray.Length)
        {
            index = 0;
        }
        // Storing the advanced index makes the next call return the following interval. For
        // example, a stored index of 6 returns 1200 seconds (100 in debug) and stores 0, so the
        // next call gives 30 seconds.
        GameDataManager.Instance.mPlayerCustomData.freeGoldTimeIntervalIndex = index;
        // The chosen value is also kept in freeGoldInterval. That field holds the default of 60
        // only until the first call.
        return freeGoldInterval;
    }

    private void Awake()
    {
    }

    private void Update()
    {
    }

    #endregion
}
