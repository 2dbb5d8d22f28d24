/*
 * Shop panel for free gold and ad-reward gold. Each frame it polls the ad manager and the network
 * time to enable the buttons and show the countdown to the next free claim. Clicks hand off to
 * GameDataManager, which grants the gold, saves it and sets the next claim time.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetGoldView : MonoBehaviour
{
    public Text mFreeGoldTimeText;
    public Text mFreeGoldValueText;
    public Text mGoldByAdValueText;

    public Button mGetFreeGoldBtn;
    public Button mGetGoldByAdBtn;

    // Start is called before the first frame update
    void Start()
    {
        // Reward amounts are read from the config once at start, so later config changes are not
        // shown.
        mFreeGoldValueText.text = "+"+GameDataManager.Instance.mMyGameConfig.freeGoldAmount;
        mGoldByAdValueText.text = "+" + GameDataManager.Instance.mMyGameConfig.goldByAdAmount;
        updateBtnAndText();
    }

    // Update is called once per frame
    void Update()
    {
        updateBtnAndText();
    }

    void updateBtnAndText()
    {
        if (GameDataManager.Instance.mMyAdvManager.rewardAdIsAvailable())
        {
            mGetGoldByAdBtn.interactable = true;
        }
        else
        {
            mGetGoldByAdBtn.interactable = false;
        }

        // Without valid network time the free button is disabled and no countdown is shown, since
        // the wait cannot be measured.
        if (!GameDataManager.Instance.hasGotValidWebTime())
        {
            mGetFreeGoldBtn.interactable = false;
            mFreeGoldTimeText.text = "";
        }
        else
        {
            // A time of 0, as set for new users, means a claim is available now.
            if (GameDataManager.Instance.mPlayerCustomData.nextFreeGoldTime > 0)
            {
                // Remaining seconds: a claim 90 seconds away shows 00:01:30, and once the time
                // passes the text sits at 00:00:00 and the button enables.
                double deltaTime = GameDataManager.Instance.mPlayerCustomData.nextFreeGoldTime - GameDataManager.Instance.mNetWorkTime.curTime;
                if (deltaTime <= 0)
                {
                    deltaTime = 0;
                    mGetFreeGoldBtn.interactable = true;
                }
                else
                {
                    mGetFreeGoldBtn.interactable = false;
                }
                mFreeGoldTimeText.text = GameDataManager.Instance.getTimeStringWithTime3((float)deltaTime);
            }
            else
            {
                mGetFreeGoldBtn.interactable = true;
                mFreeGoldTimeText.text = GameDataManager.Instance.getTimeStringWithTime3(0);
            }

        }
    }   

    public void onGetFreeGoldBtnClicked()
    {
        // getFreeGold checks only for valid network time, so the countdown is enforced by the
        // button's interactable state set above.
        GameDataManager.Instance.getFreeGold();
    }

    public void onGetGoldByAdBtnClicked()
    {
        // With ads switched off the button does nothing.
        if(!GameDataManager.Instance.useAd)
        {
            return;
        }
        // Gold is added and saved only when the callback reports the reward was earned.
        GameDataManager.Instance.mMyAdvManager.showRewardAd((bool hasGetReward) =>
        {
            if (hasGetReward)
            {
                GameDataManager.Instance.mMySoundManager.playSoundEffect("purchaseSuccess", true);
                GameDataManager.Instance.addGold(GameDataManager.Instance.mMyGameConfig.goldByAdAmount);
                GameDataManager.Instance.savePlayerCustomData();
            }
        });
    }

    public void onCloseBtnClicked()
    {
        gameObject.SetActive(false);
    }
}
