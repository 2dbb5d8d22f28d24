/*
 * Drives one bonus popup: it sets the message and gold text, then either plays a fade clip
 * directly or, through updateBonusInfo, picks a localized label sprite from the bonus type and
 * outcome. Showing and hiding go through the Animator integer animStatus (1 show, 2 hide), while
 * showBonusInfo plays the FadeInOut state by name instead. A failed status also swaps the gold
 * font and icon. Nothing here swaps them back, so they stay in place for later calls on the same
 * view.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusInfoView : MonoBehaviour
{
    /// <summary>
    /// Last status passed to updateBonusInfo; it defaults to doing when the argument is left out.
    /// </summary>
    public BonusInfoStatus curStatus;
    public Animator mAnimator;
    public Text mMsgText;
    public Text goldAmountText;

    public Image textImg;
    public Image goldIcon;

    public Font goldTextFontForFail;

    public int slotIndex;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Plays FadeInOut by name and does not touch the animStatus parameter that playShowAnim and
    /// playHideAnim use.
    /// </summary>
    public void showBonusInfo(string msg, int gold)
    {
        mMsgText.text = msg;
        goldAmountText.text = string.Format("{0:D}", gold);
        mAnimator.Play("FadeInOut");
    }

    public void playShowAnim()
    {
        mAnimator.SetInteger("animStatus", 1);
    }

    public void playHideAnim()
    {
        mAnimator.SetInteger("animStatus", 2);
    }

    /// <summary>
    /// origValue only matters for rotateInAir: a negative value picks the QKF images, and zero or a
    /// positive value picks the HKF ones.
    /// </summary>
    public void updateBonusInfo(string msg, int gold, BonusInfoType type, BonusInfoStatus status = BonusInfoStatus.doing, float origValue = 0)
    {
        mMsgText.text = msg;
        curStatus = status;
        if (status == BonusInfoStatus.failed)
        {
            goldAmountText.font=goldTextFontForFail;
            goldIcon.overrideSprite = Resources.Load("pic/UI/GameScene/bonusGoldFail", typeof(Sprite)) as Sprite;
        }
        goldAmountText.text = string.Format("+{0:D}", gold);

        // Sprites live under a per-language folder, so with the default curLanguage "en" a
        // successful timeChange resolves to pic/UI/GameScene/en/CZ_back_TKSJ1; an empty language
        // drops the subfolder.
        string tmpLangPrefix = "pic/UI/GameScene/";
        string tmpLang = GameDataManager.Instance.curLanguage;
        if (tmpLang!="")
        {
            tmpLangPrefix += tmpLang + "/";
        }

        // Names ending in 2 are the failed variants. A type not matched below leaves this empty,
        // so the load targets the folder prefix itself.
        string tmpPicPath = "";

        if (type == BonusInfoType.timeChange)
        {
            if (status == BonusInfoStatus.failed)
            {
                tmpPicPath = "CZ_back_TKSJ2";
            }
            else
            {
                tmpPicPath = "CZ_back_TKSJ1";
            }
 
        }else if (type == BonusInfoType.rotateInAir)
        {
            if (origValue < 0)
            {
                if (status == BonusInfoStatus.failed)
                {
                    tmpPicPath = "CZ_back_QKF2";
                }
                else
                {
                    tmpPicPath = "CZ_back_QKF1";
                }
            }
            else
            {
                if (status == BonusInfoStatus.failed)
                {
                    tmpPicPath = "CZ_back_HKF2";
                }
                else
                {
                    tmpPicPath = "CZ_back_HKF1";
                }
            }
        }
        else if (type == BonusInfoType.flyOver)
        {
            if (status == BonusInfoStatus.failed)
            {
                tmpPicPath = "CZ_back_FYZA2";
            }
            else
            {
                tmpPicPath = "CZ_back_FYZA1";
            }
        }
        else if (type == BonusInfoType.onOneWheel)
        {
            if (status == BonusInfoStatus.failed)
            {
                tmpPicPath = "CZ_back_TCT2";
            }
            else
            {
                tmpPicPath = "CZ_back_TCT1";
            }
        }
        else if (type == BonusInfoType.hitNpc)
        {
            if (status == BonusInfoStatus.failed)
            {
                tmpPicPath = "CZ_back_ZF2";
            }
            else
            {
                tmpPicPath = "CZ_back_ZF";
            }
        }

        string tmpPath = tmpLangPrefix + tmpPicPath;


        // Resources.Load yields null when nothing exists at the path, which clears overrideSprite
        // so the Image shows its own sprite.
        textImg.overrideSprite = Resources.Load(tmpPath, typeof(Sprite)) as Sprite;
    }
}
