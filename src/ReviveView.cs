/*
 * A revive prompt with a 5-second countdown. myInit resets the timer, and Update drains
 * progCircleImg on unscaled time and skips the revive when time runs out. The skip button skips at
 * once. The ad button shows a reward ad and revives only if the reward was granted, otherwise it
 * skips.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviveView : MonoBehaviour
{

    public Image progCircleImg;

    [HideInInspector]
    public MyGameManager mMyGameManager;
    
    /// <summary>
    /// Stays 0 until myInit runs, so Update does nothing before then.
    /// </summary>
    private float timeLeft;
    private float confirmTime = 5f;
    private bool hasTouched;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    public void myInit(){
        timeLeft = confirmTime;
        hasTouched = false;
    }

    // Update is called once per frame
    void Update()
    {
        // hasTouched stops the countdown once the player has chosen, so the timeout cannot fire as
        // well.
        if(timeLeft > 0f && !hasTouched){
            // Unscaled time keeps the countdown running while the game is paused.
            timeLeft -= Time.unscaledDeltaTime;
            if(timeLeft <=0f){
                timeLeft = 0f;
                skipRevive();
            }
            // For example, 2 seconds left out of 5 gives a fill of 0.4.
            progCircleImg.fillAmount = timeLeft/confirmTime;
        }
    }

    private void skipRevive(){
        mMyGameManager.skipReviveGame();
    }

    public void onSkipBtnClicked(){
        hasTouched = true;
        skipRevive();
    }

    public void onAdBtnClicked(){
        hasTouched = true;

        GameDataManager.Instance.mMyAdvManager.showRewardAd((hasGetReward)=>{
            if(hasGetReward){
                mMyGameManager.reviveGame();
            }else{
                mMyGameManager.skipReviveGame();
            }
        });
    }
}
