/*
 * Wraps the Google Mobile Ads SDK for the game. myInit, run from Start, picks test or release unit
 * IDs, fills per-platform ID tables, and preloads one rewarded ad and one interstitial.
 * ShowAdOfType is the common show path: it stores the caller's close and reward callbacks, tries
 * to show the ad, and runs the close chain at once if nothing was shown. Closed and failed-to-load
 * handlers build and load a replacement ad. The closed handlers run the close chain, whose base
 * part passes hasEarnedReward to the reward callback. The policy helpers ask GameDataManager's
 * player data which ad type to show.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using GoogleMobileAds.Api;

public class MyAdvManager : MonoBehaviour
{
    private Dictionary<AdvType, string> advIdDictIOS = new Dictionary<AdvType, string>();
    private Dictionary<AdvType, string> advIdDictAndroid = new Dictionary<AdvType, string>();
    private List<AdvType> advListForUpgrade = new List<AdvType>();
    private List<AdvType> advListForGameEnd = new List<AdvType>();
    private Dictionary<AdvType, string> curAdvIdDict;

    private string appID = "YOUR_ADMOB_APP_ID";

    private Action<string> baseCallbackForAdClose;
    private Action<string> fullCallbackForAdClose;
    private Action<bool> callbackForAdReward;
    /// <summary>
    /// Reset just before a rewarded show and set by HandleUserEarnedReward. The base close callback
    /// reports it.
    /// </summary>
    private bool hasEarnedReward;

    /* 激励广告 */
    private RewardedAd rewardedAd;

    /* 全屏广告 */
    private InterstitialAd interstitial;

    private bool m_init = false;
    private bool m_playAd = false;

    [HideInInspector]
    public bool preloadFinished = false;
    /// <summary>
    /// Overwritten in myInit from GameDataManager's isDebug flag, which chooses test or release
    /// unit IDs.
    /// </summary>
    private bool testAD = true;

    public void myInit() 
    {
        if (GameDataManager.Instance.isDebug) {
            testAD = true;
        }else {
            testAD = false;
        }

        // Must be set before the two CreateAndLoad calls below, which index curAdvIdDict. Loading
        // therefore reads the Android table.
        curAdvIdDict = advIdDictAndroid;

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appID);
        
        advIdDictIOS.Add(AdvType.appId, appID);
        if (testAD) {
            advIdDictIOS.Add(AdvType.banner, "YOUR_BANNER_AD_UNIT_ID");
            advIdDictIOS.Add(AdvType.videoPage, "ca-app-pub-3940256099942544/1033173712");
            advIdDictIOS.Add(AdvType.picPage, "ca-app-pub-3940256099942544/1033173712");
            advIdDictIOS.Add(AdvType.reward, "ca-app-pub-3940256099942544/5224354917");
        }else {
            advIdDictIOS.Add(AdvType.banner, "YOUR_BANNER_AD_UNIT_ID");
            advIdDictIOS.Add(AdvType.videoPage, "YOUR_INTERSTITIAL_AD_UNIT_ID");
            advIdDictIOS.Add(AdvType.picPage, "YOUR_INTERSTITIAL_AD_UNIT_ID");
            advIdDictIOS.Add(AdvType.reward, "YOUR_REWARDED_AD_UNIT_ID");
        }

        advIdDictAndroid.Add(AdvType.appId, appID);
        if (testAD) {
            advIdDictAndroid.Add(AdvType.banner, "YOUR_BANNER_AD_UNIT_ID");
            advIdDictAndroid.Add(AdvType.videoPage, "ca-app-pub-3940256099942544/1033173712");
            advIdDictAndroid.Add(AdvType.picPage, "ca-app-pub-3940256099942544/1033173712");
            advIdDictAndroid.Add(AdvType.reward, "ca-app-pub-3940256099942544/5224354917");
        }else {
            advIdDictAndroid.Add(AdvType.banner, "YOUR_BANNER_AD_UNIT_ID");
            advIdDictAndroid.Add(AdvType.videoPage, "YOUR_INTERSTITIAL_AD_UNIT_ID");
            advIdDictAndroid.Add(AdvType.picPage, "YOUR_INTERSTITIAL_AD_UNIT_ID");
            advIdDictAndroid.Add(AdvType.reward, "YOUR_REWARDED_AD_UNIT_ID");
        }

        advListForUpgrade.Add(AdvType.videoPage);
        advListForUpgrade.Add(AdvType.picPage);

        advListForGameEnd.Add(AdvType.videoPage);
        advListForGameEnd.Add(AdvType.picPage);
        advListForGameEnd.Add(AdvType.reward);

        // Load the rewarded and interstitial ads
        CreateAndLoadRewardedAd();
        CreateAndLoadInterstitialAd();

        m_init = true;
        // Set as soon as the load requests are issued, not when the ads finish loading.
        preloadFinished = true;

        // Head of every close chain. It clears m_playAd and gives the reward callback the result
        // of the last show.
        baseCallbackForAdClose = delegate(string ret) 
        {
            print("baseCallbackForAdClose:广告关闭回调");
            m_playAd = false;

            if (callbackForAdReward != null) {
                callbackForAdReward(hasEarnedReward);
            }
        };

        PrepareLoad();
    }

    // Start is called before the first frame update
    void Start()
    {
        myInit();
    }

    public void PrepareLoad() 
    {
    }

    public void CreateAndLoadRewardedAd()
    {
        // Uses the reward unit ID from curAdvIdDict and wires all six events before LoadAd. Runs
        // at init, after each close and after each failed load.
        this.rewardedAd = new RewardedAd(curAdvIdDict[AdvType.reward]);

        // Called when an ad request has successfully loaded.
        this.rewardedAd.OnAdLoaded += HandleRewardedAdLoaded;
        // Called when an ad request failed to load.
        this.rewardedAd.OnAdFailedToLoad += HandleRewardedAdFailedToLoad;
        // Called when an ad is shown.
        this.rewardedAd.OnAdOpening += HandleRewardedAdOpening;
        // Called when an ad request failed to show.
        this.rewardedAd.OnAdFailedToShow += HandleRewardedAdFailedToShow;
        // Called when the user should be rewarded for interacting with the ad.
        this.rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
        // Called when the ad is closed.
        this.rewardedAd.OnAdClosed += HandleRewardedAdClosed;

        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded ad with the request.
        this.rewardedAd.LoadAd(request);
    }

    public void CreateAndLoadInterstitialAd()
    {
        // The previous interstitial is destroyed before the field is replaced with a new one.
        if (this.interstitial != null) {
            this.interstitial.Destroy();
        }

        interstitial = new InterstitialAd(curAdvIdDict[AdvType.picPage]);

        // Called when an ad request has successfully loaded.
        this.interstitial.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when an ad is shown.
        this.interstitial.OnAdOpening += HandleOnAdOpened;
        // Called when the ad is closed.
        this.interstitial.OnAdClosed += HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        this.interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;

        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    public bool rewardAdIsAvailable() 
    {
        if (this.rewardedAd != null && this.rewardedAd.IsLoaded())
        {
            return true;
        }
        return false;
    }

    /* 显示激励广告 如果可用 */
    public bool showRewardAdIfPossible() 
    {
        if (this.rewardedAd != null && this.rewardedAd.IsLoaded())
        {
            // Cleared before Show so the reward callback sees only this viewing's result.
            hasEarnedReward = false;
            this.rewardedAd.Show();
            return true;
        }
        return false;
    }

    public bool showInterstitialAdIfPossible() 
    {
        if (this.interstitial != null && this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
            return true;
        }
        return false;
    }

    #region RewardedAd callback handlers

    public void HandleRewardedAdLoaded(object sender, EventArgs args)
    {
        print("HandleRewardedAdLoaded event received");
    }

    public void HandleRewardedAdFailedToLoad(object sender, AdErrorEventArgs args)
    {
        print("HandleRewardedAdFailedToLoad event received with message: "
                            + args.Message);
        // Requests a new ad straight away so a rewarded ad can be ready next time.
        CreateAndLoadRewardedAd();
    }

    public void HandleRewardedAdOpening(object sender, EventArgs args)
    {
        print("HandleRewardedAdOpening event received");
    }

    public void HandleRewardedAdFailedToShow(object sender, AdErrorEventArgs args)
    {
        print("HandleRewardedAdFailedToShow event received with message: "
                            + args.Message);
    }

    public void HandleRewardedAdClosed(object sender, EventArgs args)
    {
        print("HandleRewardedAdClosed event received");
        CreateAndLoadRewardedAd();
        // The replacement load starts before the callers are notified.
        fullCallbackForAdClose("");
    }

    public void HandleUserEarnedReward(object sender, Reward args)
    {
        // Raised only while the ad is open. Closing sends the value on through
        // baseCallbackForAdClose.
        hasEarnedReward = true;
    }

    #endregion

    #region Interstitial callback handlers

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
        // Reloads immediately, as the rewarded handler does.
        CreateAndLoadInterstitialAd();
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
        CreateAndLoadInterstitialAd();
        fullCallbackForAdClose("");
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        print("HandleAdLeavingApplication event received");
    }

    #endregion

    //显示广告
    public void ShowAdOfType(AdvType type, Action<string> adCloseCallback=null, Action<bool> rewardCallback=null) 
    {
        // Both callbacks are overwritten on each call, so a later show replaces an earlier
        // caller's callbacks.
        callbackForAdReward = rewardCallback;

        // Combined delegates run in order: the base first (reward result, m_playAd), then the
        // caller's close callback.
        fullCallbackForAdClose = baseCallbackForAdClose;
        if (adCloseCallback != null) {
            fullCallbackForAdClose += adCloseCallback;
        }

        // Before myInit has run, baseCallbackForAdClose is still null, so the chain holds only the
        // caller's callback or is null. That explains the null check.
        if (!m_init) 
        {
            if (fullCallbackForAdClose != null) {
                fullCallbackForAdClose("");
            }
            return;
        }

        bool startAdSuccess = false;

        // Any other type, such as banner, leaves startAdSuccess false and falls through to the
        // immediate close below.
        if (type == AdvType.reward) 
        {
            startAdSuccess = showRewardAdIfPossible();
        } else if (type == AdvType.picPage || type == AdvType.videoPage) 
        {
            startAdSuccess = showInterstitialAdIfPossible();
        }

        // When nothing could be shown, the callers get the close chain now. The reward callback
        // then receives hasEarnedReward unchanged, which is false after a reset.
        if (!startAdSuccess) 
        {
            fullCallbackForAdClose("");
            return;
        }
    }

    //广告区横幅设置
    public void setBannerConfig(string scene, string type, float x, float y, float width, float height, int interval) 
    {

    }

    //关闭横幅广告
    public void closeBannerAd() 
    {
        if (!m_init) 
        {
            return;
        }
    }

    //根据策略展示视频广告
    public bool showAdForUpgradeIfNeeded() 
    {
        // With ads disabled the method returns false and runs no callback.
        if (!GameDataManager.Instance.useAd) {
            return false;
        }
        
        // picAndVideoNone means the policy for this key allows no ad now.
        AdvType tmpType = GameDataManager.Instance.mPlayerCustomData.getAdvTypeToShowIfPossible("AdForUpgrade");
        if (tmpType != AdvType.picAndVideoNone) 
        {
            ShowAdOfType(tmpType);
            return true;
        }
        return false;
    }

    public bool showAdForGameEndIfNeeded(Action<string> adCloseCallback) 
    {
        // The callback still runs so the game-end flow continues without an ad.
        if (!GameDataManager.Instance.useAd) 
        {
            adCloseCallback("");
            return false;
        }

        AdvType tmpType = GameDataManager.Instance.mPlayerCustomData.getAdvTypeToShowIfPossible("AdForGameEnd");
        // Player data is saved right after the query, whether or not an ad follows.
        GameDataManager.Instance.savePlayerCustomData();
        if (tmpType != AdvType.picAndVideoNone) 
        {
            // Shown ad: adCloseCallback runs from the close handler, or at once if showing fails.
            ShowAdOfType(tmpType, adCloseCallback);

            return true;
        }else 
        {
            adCloseCallback("");
        }
        return false;
    }

    public void resetShowAdCounterForGameEnd() 
    {
        // Resets the "AdForGameEnd" counter in player data and persists it immediately.
        GameDataManager.Instance.mPlayerCustomData.resetAdvShowCounter("AdForGameEnd");
        GameDataManager.Instance.savePlayerCustomData();
    }

    //播放奖励广告
    public void showRewardAd(Action<bool> tmpAdRewardCallback) 
    {
        // With ads disabled the reward callback is never invoked.
        if (!GameDataManager.Instance.useAd) {
            return;
        }

        hasEarnedReward = false;
        // The reward callback is passed as ShowAdOfType's third argument, with no close callback.
        ShowAdOfType(AdvType.reward, null, tmpAdRewardCallback);
    }
}
