/*
 * Builds the end-of-run result panel from a distance, a gold count and a game mode. Setup picks
 * the mode title, derives the score, compares it with the stored record for that mode through
 * GameDataManager, saves a higher score, and starts a looping blink on the record hint. It ends by
 * loading portraits of the current role and bike from Resources. Setup must run after the Image
 * and Text fields are wired, since each is used without a null check.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ResultViewCtrl : MonoBehaviour
{
    public Image titleImgForSandStorm;
    public Image titleImgForTimeMode;
    public Text curScoreText;
    public Text curDistText;
    public Text curGoldText;
    public Text recordScoreText;
    public Image newRecordHint;
    public Image newRecordHint2;
    public Image roleImg;
    public Image bikeImg;

    /// <summary>
    /// Score of this run, kept so the record comparison and the record text use the same value.
    /// </summary>
    private float curScore;
    private float recordScore;
    
    // Use this for initialization
    void Start()
    {

    }
	
    // Update is called once per frame
    void Update()
    {
		
    }

    public void Setup(float tmpDist, int goldReward, GameMode tmpMode)
    {
        // Only timeMode and sandStorm switch the title images; any other mode leaves both titles
        // as they were.
        if (tmpMode == GameMode.timeMode)
        {
            titleImgForTimeMode.gameObject.SetActive(true);
            titleImgForSandStorm.gameObject.SetActive(false);
        }
        else if (tmpMode == GameMode.sandStorm)
        {
            titleImgForTimeMode.gameObject.SetActive(false);
            titleImgForSandStorm.gameObject.SetActive(true);
        }

        //显示当前关卡获得的骨头数
        curGoldText.text = string.Format("{0:D}", goldReward);

        //显示当前的总分数
        curScore = tmpDist + 5 * goldReward;
        // The score is distance plus 5 per gold, e.g. 120.4 + 5 * 3 = 135.4, shown as "135".
        curScoreText.text = string.Format("{0:F0}", curScore);

        //显示这次的旅程距离与最高纪录
        recordScore = GameDataManager.Instance.getScoreRecord(tmpMode);
        curDistText.text = string.Format("{0:F0}M", tmpDist);
        recordScoreText.text = string.Format("{0:F0}", recordScore);

        // The comparison uses truncated ints. With a record of 135.9 and a score of 135.4, both
        // give 135, so the new-record hints show and the text reads "135".
        int tmpIntGetScore = (int)curScore;
        int tmpIntRecordScore = (int)recordScore;
        if (tmpIntGetScore >= tmpIntRecordScore)
        {
            recordScoreText.text = string.Format("{0:F0}", curScore);
            newRecordHint.gameObject.SetActive(true);
            newRecordHint2.gameObject.SetActive(true);

            //存储新纪录
            if (curScore > recordScore)
            {
                // Saving needs a strictly higher float score, so an equal truncated score shows
                // the hint without overwriting the record.
                GameDataManager.Instance.setScoreRecord(curScore, tmpMode);
            }

            //shin字样的闪烁动画
            float tmpNewRecordHintAnimDur = 0.8f;
            // Both fades target the second hint: one fades it out over 0.8 s and the other fades
            // it back in, giving one blink every 1.6 s.
            Tweener tmpFadeAnim1 = newRecordHint2.DOFade(0.0f, tmpNewRecordHintAnimDur);
            Tweener tmpFadeAnim2 = newRecordHint2.DOFade(1.0f, tmpNewRecordHintAnimDur);
            tmpFadeAnim1.SetLoops(-1);
            Sequence tmpSeq = DOTween.Sequence();
            tmpSeq.Append(tmpFadeAnim1);
            tmpSeq.Append(tmpFadeAnim2);
            tmpSeq.SetLoops(-1);
            // SetUpdate(true) runs the sequence on unscaled time, so the blink keeps going even if
            // Time.timeScale is 0 on the result screen.
            tmpSeq.SetUpdate(true);
        }
        else
        {
            newRecordHint.gameObject.SetActive(false);
            newRecordHint2.gameObject.SetActive(false);
        }

        updateCurRoleAndBikeImg();
    }

    /// <summary>
    /// Looks up sprites named after the current bike and role ids under one Resources folder. If a
    /// load finds nothing, overrideSprite is set to null and the Image falls back to its own
    /// sprite.
    /// </summary>
    private void updateCurRoleAndBikeImg()
    {
        string curBikeId = GameDataManager.Instance.mPlayerCustomData.curUsingBikeId;
        string curRoleId = GameDataManager.Instance.mPlayerCustomData.curUsingRoleId;

        string resRootPath = "pic/UI/ResultView/RoleBike/";
        string bikeImgPath = resRootPath + curBikeId;
        Sprite bikeImgSprite = Resources.Load(bikeImgPath, typeof(Sprite)) as Sprite;
        bikeImg.overrideSprite = bikeImgSprite;

        string roleImgPath = resRootPath + curRoleId;
        Sprite roleImgSprite = Resources.Load(roleImgPath, typeof(Sprite)) as Sprite;
        roleImg.overrideSprite = roleImgSprite;

        // Native size is applied after the new sprites are set, so each Image matches the size of
        // its loaded picture.
        bikeImg.SetNativeSize();
        roleImg.SetNativeSize();
    }

}
