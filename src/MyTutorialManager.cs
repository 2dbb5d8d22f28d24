/*
 * Runs a fixed sequence of five tutorial steps (moveForward, moveUp, moveDown, turnDown, turnUp),
 * each moving through prepare, doing and finished. showTutorHint shows the current step's hint and
 * marks it doing. Input code checks the step with checkIfHasTutorWithStatus and calls
 * finishCurTutor. prepareForNextTutor advances to the next step, and after the last one it saves
 * the completion flag and starts regular play. Hints share one hand image, moved by DOTween tweens
 * set to unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public enum TutorialId {
    none,
    moveForward,
    moveUp,
    moveDown,
    turnDown,
    turnUp,
    /// <summary>
    /// Not added to the sequence by initTutorData.
    /// </summary>
    crashBike,//碰到别的车辆//
}

public enum TutorialStatus {
    prepare,
    doing,
    finished,
}

public class MyTutorialManager : MonoBehaviour {
    public Image turnUpAndDownHintImg;
    public Image turnUpAndDownHintImg2;
    public Image handImg;
    public Image holdHintImg;
    public Image upArrowImg;
    public Image downArrowImg;

    //joystick similar object//
    public RectTransform joyStickTrans;
    public RectTransform leftBtnTrans;
    public RectTransform rightBtnTrans;

    private DG.Tweening.Tweener slideTweener;

    private List<TutorialId> tutorIdList = new List<TutorialId>();
    /// <summary>
    /// Start only calls initTutorData when no earlier call has set this flag; initTutorData itself
    /// does not check it.
    /// </summary>
    private bool hasInited = false;

    private TutorialStatus curTutorStatus;
    private TutorialId curTutorId;
    /// <summary>
    /// Indexes tutorIdList; curTutorId matches tutorIdList[curTutorIndex] until the index passes
    /// the end, when the id becomes none.
    /// </summary>
    private int curTutorIndex;
    [HideInInspector]
    public bool allTutorFinished;

    void Start() {
        if (!hasInited) {
            initTutorData();
        }
    }

    // Update is called once per frame
    void Update() {
    }

    public void initTutorData() {
        hasInited = true;
        tutorIdList.Add(TutorialId.moveForward);
        tutorIdList.Add(TutorialId.moveUp);
        tutorIdList.Add(TutorialId.moveDown);
        tutorIdList.Add(TutorialId.turnDown);
        tutorIdList.Add(TutorialId.turnUp);

        curTutorIndex = 0;
        this.curTutorId = TutorialId.moveForward;
        this.curTutorStatus = TutorialStatus.prepare;

        // Copies the saved flag but leaves the sequence position at the first step.
        this.allTutorFinished = GameDataManager.Instance.mPlayerCustomData.allTutorFinished;
    }

    //curTutorID curTutorStatus
    public void showTutorHint() {
        if (curTutorId == TutorialId.moveForward) {
            this.showPressHintAtPos(joyStickTrans.gameObject.transform.position);
        }
        else if (curTutorId == TutorialId.moveUp) {
            var tmpPos = joyStickTrans.gameObject.transform.position;
            var tmpPos2 = new Vector3(tmpPos.x, tmpPos.y);
            // The hand slides 70 units above the joystick; moveDown below uses the same distance
            // downward.
            tmpPos2.y += 70;
            this.showSlideHint(tmpPos, tmpPos2);
            this.upArrowImg.gameObject.SetActive(true);
        }
        else if (curTutorId == TutorialId.moveDown) {
            var tmpPos = joyStickTrans.gameObject.transform.position;
            var tmpPos2 = new Vector3(tmpPos.x, tmpPos.y);
            tmpPos2.y -= 70;
            this.showSlideHint(tmpPos, tmpPos2);
            this.downArrowImg.gameObject.SetActive(true);
        }
        else if (curTutorId == TutorialId.turnUp) {
            // turnUp points at the left button, matching the input code, which expects a negative
            // horizontal value for this step.
            this.showPressHintAtPos(leftBtnTrans.gameObject.transform.position);
            this.showTurnUpAndDownHintImg(true);
        }
        else if (curTutorId == TutorialId.turnDown) {
            this.showPressHintAtPos(rightBtnTrans.gameObject.transform.position);
            this.showTurnUpAndDownHintImg(false);
        }

        // Set even when the id matches no branch (such as none), in which case no hint is shown.
        curTutorStatus = TutorialStatus.doing;
    }

    public void hideTutorHint() {
        if (curTutorId == TutorialId.moveForward) {
            this.hidePressHint();
        }
        else if (curTutorId == TutorialId.moveUp) {
            this.hideSlideHint();
            this.upArrowImg.gameObject.SetActive(false);
        }
        else if (curTutorId == TutorialId.moveDown) {
            this.hideSlideHint();
            this.downArrowImg.gameObject.SetActive(false);
        }
        else if (curTutorId == TutorialId.turnUp) {
            this.hidePressHint();
            this.hideTurnUpAndDownHintImg();
        }
        else if (curTutorId == TutorialId.turnDown) {
            this.hidePressHint();
            this.hideTurnUpAndDownHintImg();
        }
    }

    public bool checkIfCurTutorIsFinished() {
        return this.curTutorStatus == TutorialStatus.finished;
    }

    public TutorialId getCurTutorId() {
        return this.curTutorId;
    }

    /**
     * 检查是否有处于指定状态的教程，
     */
    public bool checkIfHasTutorWithStatus(TutorialId tmpId, TutorialStatus tmpStatus) {
        bool result = false;
        // Both id and status must match; for example, moveUp in prepare does not match a query for
        // moveUp doing.
        if (curTutorId == tmpId && curTutorStatus == tmpStatus) {
            result = true;
        }

        return result;
    }

    public void finishCurTutor() {
        // Only changes the status; the step does not advance until prepareForNextTutor runs.
        this.curTutorStatus = TutorialStatus.finished;
    }

    public void prepareForNextTutorWithDelay(float delay) {
        StartCoroutine(prepareForNextTutorWithDelayCrot(delay));
    }

    private IEnumerator prepareForNextTutorWithDelayCrot(float delay) {
        // Real-time waiting lets the delay elapse while timeScale is 0.
        yield return new WaitForSecondsRealtime(delay);
        prepareForNextTutor();
    }

    public void prepareForNextTutor() {
        // After turnUp at index 4, the index becomes 5, which equals Count, so the else branch
        // ends the tutorial.
        ++this.curTutorIndex;

        if (this.curTutorIndex < tutorIdList.Count) {
            this.curTutorId = this.tutorIdList[this.curTutorIndex];
            this.curTutorStatus = TutorialStatus.prepare;
        }
        else {
            this.curTutorId = TutorialId.none;
            this.allTutorFinished = true;

            // Set in memory first, then written out by savePlayerCustomData at the end of this
            // branch.
            GameDataManager.Instance.mPlayerCustomData.allTutorFinished = true;
            GameDataManager.Instance.mMyGameManager.setPlayerNum();
            //manager 配置 主玩家位置，持续出现障碍物
            GameDataManager.Instance.mMyGameManager.setObsSpawn();
            GameDataManager.Instance.mMyGameManager.resuemeGame(1f);
            GameDataManager.Instance.savePlayerCustomData();
        }
    }

    private void showTurnUpAndDownHintImg(bool isTurnUp) {
        // Offsets relative to the main role: the first image goes to (2, 0.7) and the second to
        // (-2, 0.7).
        var tmpDisX = 2f;
        var tmpDisUp = 0.7f;
        var posDown = new Vector3(tmpDisX, tmpDisUp, 0);
        var posUp = new Vector3(-tmpDisX, tmpDisUp);
        if (isTurnUp) {
            // Negating y flips the images vertically; hiding does not undo this, so each turnUp
            // showing toggles the flip again.
            var tmpLocalScale = turnUpAndDownHintImg.transform.localScale;
            tmpLocalScale.y = -tmpLocalScale.y;
            turnUpAndDownHintImg.transform.localScale = tmpLocalScale;

            var tmpLocalScale2 = turnUpAndDownHintImg2.transform.localScale;
            tmpLocalScale2.y = -tmpLocalScale2.y;
            turnUpAndDownHintImg2.transform.localScale = tmpLocalScale2;
        }
        this.turnUpAndDownHintImg.gameObject.SetActive(true);
        GameDataManager.Instance.mMyGameManager.setUIPosWithMainRolePos(this.turnUpAndDownHintImg.rectTransform, posDown);

        this.turnUpAndDownHintImg2.gameObject.SetActive(true);
        GameDataManager.Instance.mMyGameManager.setUIPosWithMainRolePos(this.turnUpAndDownHintImg2.rectTransform, posUp);
    }

    private void hideTurnUpAndDownHintImg() {
        this.turnUpAndDownHintImg.gameObject.SetActive(false);
        this.turnUpAndDownHintImg2.gameObject.SetActive(false);
    }

    private void showPressHintAtPos(Vector3 tmpPos) {
        this.handImg.gameObject.SetActive(true);
        // The "as Sprite" cast yields null if the resource is missing or not a Sprite.
        var tmpSprite = Resources.Load("pic/UI/Tutorial/YD_2", typeof(Sprite)) as Sprite;
        handImg.sprite = tmpSprite;

        //往右下方各自偏一定距离//
        var xValue = 50f;
        // The hand starts 50 units right of and 50 below the target and moves back onto it over
        // 0.6 s, on unscaled time so it still moves while the game is paused.
        var yValue = -50f;
        var tmpVector = new Vector3(tmpPos.x, tmpPos.y);
        var tmpOriPos = new Vector3(tmpPos.x, tmpPos.y);
        tmpVector.x += xValue;
        tmpVector.y += yValue;

        handImg.transform.position = tmpVector;
        var tmpTweenDuration = 0.6f;
        handImg.transform.DOMove(tmpOriPos, tmpTweenDuration).SetUpdate(true);
    }

    private void hidePressHint() {
        this.handImg.gameObject.SetActive(false);
    }

    private void showSlideHint(Vector3 startPos, Vector3 endPos) {
        this.handImg.gameObject.SetActive(true);
        var tmpSprite = Resources.Load("pic/UI/Tutorial/YD_1", typeof(Sprite)) as Sprite;
        handImg.sprite = tmpSprite;

        handImg.transform.position = startPos;
        var tmpDuration = 1f;
        slideTweener = handImg.transform.DOMove(endPos, tmpDuration);
        slideTweener.SetUpdate(true);
        // A loop count of -1 repeats forever, jumping back to startPos each cycle, until
        // hideSlideHint kills it.
        slideTweener.SetLoops(-1);
    }

    private void hideSlideHint() {
        this.handImg.gameObject.SetActive(false);
        // Passing false stops the tween where it is instead of jumping to its end; slideTweener is
        // set only by showSlideHint, so a slide hint must have been shown before this runs.
        this.slideTweener.Kill(false);
    }
}
