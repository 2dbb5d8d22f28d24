/*
 * Runs the daily sign-up reward panel. startUpdateView starts a loop that refreshes at once and
 * then every half second; onCloseBtnClicked deactivates the panel, and Unity halts coroutines on
 * inactive objects. Each refresh rebuilds every SignUpRewardView from the player data entry with
 * the same index and sets button state. A claim is allowed when a valid network time exists and
 * the last claim fell on an earlier day, or an earlier minute in debug mode. Claims pass 1 or 3 to
 * getSignUpReward, then call updateSignUpRewardData and save.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;


public class SignUpView : MonoBehaviour
{
    
    public SignUpRewardView[] mSignUpRewardViews;

    public Button getRewardBtn;
    public Button getTripleRewardBtn;


    void Start()
    {
        
    }

    public void startUpdateView()
    {
        StartCoroutine(this.updateWithInterval(0.5f));
    }


    void Update()
    {


    }


    IEnumerator updateWithInterval(float interval)
    {
        while (true)
        {
            this.updateDataAndView();
            yield return new WaitForSeconds(interval);
        }
    }


    public void onCloseBtnClicked()
    {
        this.gameObject.SetActive(false);
    }


    public void onGetRewardBtnClicked()
    {
        // The handler does not recheck the claim window itself; it relies on
        // updateBtnAndCheckStatus having made the button non-interactable when no claim is
        // allowed.
        GameDataManager.Instance.getSignUpReward(1f);
        // 更新按钮的状态;
        this.updateBtnAndCheckStatus();
        // 更新领奖数据;
        GameDataManager.Instance.updateSignUpRewardData();

        GameDataManager.Instance.savePlayerCustomData();
    }


    public void onGetTripleRewardBtnClicked()
    {
        // With ads disabled the click is ignored; otherwise the same claim sequence runs with 3
        // instead of 1, and only if the ad callback reports a reward.
        if (!GameDataManager.Instance.useAd)
        {
            return;
        }

        GameDataManager.Instance.mMyAdvManager.showRewardAd((hasGetReward) =>
        {
            if (hasGetReward)
            {
                GameDataManager.Instance.getSignUpReward(3f);
                this.updateBtnAndCheckStatus();
                GameDataManager.Instance.updateSignUpRewardData();
                GameDataManager.Instance.savePlayerCustomData();
            }
        });
        
    }


    /// <summary>
    /// In debug mode the claim window is one clock minute instead of one calendar day.
    /// </summary>
    private bool checkIfCanGetReward()
    {
        bool ifCanGet = false;
        if (GameDataManager.Instance.isDebug)
        {
            // Integer division gives a minute number, e.g. 10:05:59 and 10:06:00 fall in different
            // minutes and allow a claim, while 10:06:00 and 10:06:59 do not.
            ifCanGet = (GameDataManager.Instance.mPlayerCustomData.lastSignUpRewardDateTime.Ticks / System.TimeSpan.TicksPerMinute != GameDataManager.Instance.mNetWorkTime.curDateTime.Ticks / System.TimeSpan.TicksPerMinute);
        }
        else
        {
            // Date drops the time of day, so a claim dated 23:59 differs from any time from 00:00
            // the next day onward.
            ifCanGet = (GameDataManager.Instance.mPlayerCustomData.lastSignUpRewardDateTime.Date != GameDataManager.Instance.mNetWorkTime.curDateTime.Date);
        }
        return ifCanGet;
    }



    // 更新数据和界面;
    public void updateDataAndView()
    {
        
        // When the cycle flag is set, nothing is refreshed until the claim window opens; then all
        // checks are cleared and the flag is dropped before the slots are rebuilt.
        if (GameDataManager.Instance.mPlayerCustomData.needLoopSignUpReward)
        {
            // 说明已经过了一个周期了;
            if (this.checkIfCanGetReward())
            {
                // 重置所有领取情况;
                for (var i = 0; i < this.mSignUpRewardViews.Length; i++)
                {
                    GameDataManager.Instance.mPlayerCustomData.getSignUpRewardDataForIndex(i).isChecked = false;
                    // resetContent hides every icon first, since setup only turns icons on.
                    this.mSignUpRewardViews[i].resetContent();
                }
                
                GameDataManager.Instance.mPlayerCustomData.needLoopSignUpReward = false;
                
                // 更新界面;
                for (var i = 0; i < this.mSignUpRewardViews.Length; i++)
                {
                    var tmpView = this.mSignUpRewardViews[i];
                    var tmpData =
                        GameDataManager.Instance.mPlayerCustomData.getSignUpRewardDataForIndex(i);
                    tmpView.setup(tmpData);
                }
                this.updateBtnAndCheckStatus();
            }
        }
        else {
            // Index i selects both the view and the data entry, so the data must hold at least as
            // many entries as there are views.
            for (var i = 0; i < this.mSignUpRewardViews.Length; i++)
            {
                var tmpView = this.mSignUpRewardViews[i];
                var tmpData =
                        GameDataManager.Instance.mPlayerCustomData.getSignUpRewardDataForIndex(i);
                tmpView.setup(tmpData);
            }
            this.updateBtnAndCheckStatus();
        }
        
        

    }


    public void updateBtnAndCheckStatus()
    {
        
        // Buttons stay disabled without a valid network time; otherwise they enable when no claim
        // was ever recorded or checkIfCanGetReward allows one.
        if (!GameDataManager.Instance.hasGotValidWebTime())
        {
            getRewardBtn.interactable = false;
            getTripleRewardBtn.interactable = false;
        }
        else if (!GameDataManager.Instance.mPlayerCustomData.hasSetLastSignUpRewardDateTime || this.checkIfCanGetReward())
        {
            getRewardBtn.interactable = true;
            getTripleRewardBtn.interactable = true;
        }
        else
        {
            getRewardBtn.interactable = false;
            getTripleRewardBtn.interactable = false;
        }

        // The triple button also needs a rewarded ad to be ready, overriding the enable above.
        if (!GameDataManager.Instance.mMyAdvManager.rewardAdIsAvailable())
        {
            getTripleRewardBtn.interactable = false;
        }

        // 更新每一天的领取情况;
        for (var i = 0; i < this.mSignUpRewardViews.Length; i++)
        {
            var tmpView = this.mSignUpRewardViews[i];
            var tmpData =
                    GameDataManager.Instance.mPlayerCustomData.getSignUpRewardDataForIndex(i);
            tmpView.updateCheckStatus(tmpData);
        }
    }

}
