/*
 * Gathers player input into the public fields horizInput, verticalInput and horizInput2. Each
 * frame, Update takes horizInput from the right button minus the left button and horizInput2 from
 * the joystick's virtual button, and moves the tutorial on when the input it is waiting for
 * appears. When keyboard mode is on, the keyboard axes then overwrite those values. Joystick and
 * touch-panel callbacks, wired in Start, set verticalInput with a dead zone. setTouchPanelEnabled
 * swaps between the touch panel and the up/down buttons.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;


public class MyInputManager : MonoBehaviour {
    [HideInInspector]
    public float horizInput;
    [HideInInspector]
    public float verticalInput;
    [HideInInspector]
    public float horizInput2;

    public MyJoyStick mJoyStick;
    public MyTouchPanel mMyTouchPanel;

    public MyInputBtn leftBtn;
    public MyInputBtn rightBtn;
    public MyInputBtn upBtn;
    public MyInputBtn downBtn;
    public MyInputBtn speedUpBtn;
    public MyInputBtn speedDownBtn;

    private Vector2 touchBeginPos;
    private Vector2 touchEndPos;
    private bool isTouchOn;

    [HideInInspector]
    public bool useKeyBoard = false;
    private bool useJoyStick = true;
    private bool useMovePanel = false;

    void Awake()
    {
        // Reading the setting in Awake makes it available before Start decides whether to disable
        // the joystick area.
        useKeyBoard = GameDataManager.Instance.useKeyboard;       
    }

    void Start() {
        Input.multiTouchEnabled = true;
        // Until Start assigns these delegates, joystick and panel events do not reach this class.
        this.mJoyStick.JoystickMoveHandle = new Action<Vector2>(JoystickHandle);
        this.mJoyStick.JoystickEndHandle = new Action<Vector2>(JoystickEndHandle);
        this.mMyTouchPanel.touchEndHandle = new Action<Vector2>(TouchEndHandle);
        if (useKeyBoard) {
            //控制区域禁用:
            this.mJoyStick.setDetectAreaEnable(false);
        }
    }

    void Update() {
        // Each button gives a value from 0 to 1, so right fully held (1) and left half ramped
        // (0.5) give 0.5, and a negative result means left is winning.
        horizInput = this.rightBtn.getCurValue() - this.leftBtn.getCurValue();
        // During the turnUp step, a left-dominant value resumes the game, hides the hint, finishes
        // the step and schedules the next one after 0.3 + 0.7 = 1 s of real time.
        if(GameDataManager.Instance.mMyGameManager.mMyTutorialManager.checkIfHasTutorWithStatus(TutorialId.turnUp, TutorialStatus.doing)) {
            if(horizInput < 0) {                
                //++ 开启游戏
                GameDataManager.Instance.mMyGameManager.resuemeGame(0.3f);

                //++ 隐藏提示
                GameDataManager.Instance.mMyGameManager.mMyTutorialManager.hideTutorHint();
                //++ 进行下一个新手教程
                GameDataManager.Instance.mMyGameManager.mMyTutorialManager.finishCurTutor();
                GameDataManager.Instance.mMyGameManager.mMyTutorialManager.prepareForNextTutorWithDelay(0.3f+0.7f);
            }
        }
        else if(GameDataManager.Instance.mMyGameManager.mMyTutorialManager.checkIfHasTutorWithStatus(TutorialId.turnDown, TutorialStatus.doing)) {
            // Mirrors the turnUp branch: the turnDown step waits for a right-dominant value.
            if(horizInput > 0) {
                //开启游戏
                GameDataManager.Instance.mMyGameManager.resuemeGame(0.3f);
                //隐藏提示
                //进行下一个新手教程                
                GameDataManager.Instance.mMyGameManager.mMyTutorialManager.hideTutorHint();
                GameDataManager.Instance.mMyGameManager.mMyTutorialManager.finishCurTutor();
                GameDataManager.Instance.mMyGameManager.mMyTutorialManager.prepareForNextTutorWithDelay(0.3f + 0.7f);
            }
        }

        horizInput2 = this.mJoyStick.virtualBtn.getCurValue();
        if(horizInput2 > 0) {
            // The moveForward step is only marked finished here; its hint is hidden and the next
            // step is prepared elsewhere.
            if(GameDataManager.Instance.mMyGameManager.mMyTutorialManager.getCurTutorId() == TutorialId.moveForward) {
                GameDataManager.Instance.mMyGameManager.mMyTutorialManager.finishCurTutor();
            }
        }

        //Fire 1: 急速
        if (useKeyBoard) {
            // These overwrite the button-derived values after the tutorial checks have already run
            // on them.
            horizInput = Input.GetAxisRaw("Horizontal");
            verticalInput = Input.GetAxisRaw("Vertical");
            if (Input.GetAxisRaw("Jump") > 0) {
                GameDataManager.Instance.mMyGameManager.onUseNitroBtnClicked();
            }
            // Fire1 takes the place of the joystick's virtual button value.
            this.horizInput2 = Input.GetAxisRaw("Fire1");
        }
    }

    private void JoystickHandle(Vector2 tmpPos) {
        // Normalizes by the joystick radius: y = 30 with radius 100 gives 0.3, while any magnitude
        // below 0.2 is set to 0.
        verticalInput = tmpPos.y / mJoyStick.mRadius;
        if(Mathf.Abs(verticalInput) < 0.2) {
            verticalInput = 0;
        }

        if(GameDataManager.Instance.mMyGameManager.mMyTutorialManager.checkIfHasTutorWithStatus(TutorialId.moveUp, TutorialStatus.doing)) {
            if(verticalInput > 0) {
                GameDataManager.Instance.mMyGameManager.mMyTutorialManager.finishCurTutor();
            }
        }
        else if(GameDataManager.Instance.mMyGameManager.mMyTutorialManager.checkIfHasTutorWithStatus(TutorialId.moveDown, TutorialStatus.doing)) {
            if(verticalInput < 0) {
                GameDataManager.Instance.mMyGameManager.mMyTutorialManager.finishCurTutor();
            }
        }
    }

    private void JoystickEndHandle(Vector2 tmpPos) {
        // horizInput is recomputed from the buttons on the next Update anyway, so this reset
        // mostly matters for verticalInput.
        horizInput = 0;
        verticalInput = 0;
    }
    
    private void TouchEndHandle(Vector2 tmpPos) {
        // Runs only when a touch ends and uses a wider 0.3 dead zone; nothing here resets
        // verticalInput afterwards.
        verticalInput = tmpPos.y / mMyTouchPanel.mRadius;
        if (Mathf.Abs(verticalInput) < 0.3) {
            verticalInput = 0;
        }
    }

    public void setTouchPanelEnabled(bool isEnable) {
        if (isEnable) {
            mMyTouchPanel.gameObject.SetActive(true);
            upBtn.gameObject.SetActive(false);
            downBtn.gameObject.SetActive(false);
        }
        else {
            mMyTouchPanel.gameObject.SetActive(false);
            upBtn.gameObject.SetActive(true);
            downBtn.gameObject.SetActive(true);
        }

        // Only records the mode for getTouchPanelEnabled; Update does not read it.
        useMovePanel = isEnable;
    }

    public bool getTouchPanelEnabled() {
        return this.useMovePanel;
    }
}
