// GameScene as its scene file would build it: the race manager, map, camera, storm, HUD, controls, tutorial and the pause, revive and result views.
using UnityEngine;
using UnityEngine.UI;

public static class RaceScene
{
    /// <summary>
    /// Links every object the scene needs to MyGameManager fields. The road, obstacle, background,
    /// player and bonus prefabs are read from RacePrefabs fields, which stay null unless Register
    /// has run first.
    /// </summary>
    public static void Build()
    {
        var gm = Kit.Obj("GameManager").AddComponent<MyGameManager>();
        var cam = Kit.Obj("MainCamera");
        cam.tag = "MainCamera";
        // The camera sits at y 3 and z -10. An orthographic size of 5 shows 10 units vertically.
        cam.transform.position = new Vector3(0f, 3f, -10f);
        var camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5f;
        gm.mCamCtrl = cam.AddComponent<CamCtrl>();
        var map = Kit.Obj("Map");
        gm.mMapManager = map.AddComponent<MapManager>();
        gm.mMapManager.roadSegPrefab = RacePrefabs.RoadSeg;
        gm.mMapManager.obstaclePrefabArray = RacePrefabs.Obstacles;
        map.AddComponent<LoopMoveSeg>().roadSegPrefabArray = new[] { RacePrefabs.BgSeg };
        gm.m_PlayerPrefab = RacePrefabs.Player;
        gm.bonusInfoViewPrefab = RacePrefabs.BonusView;
        // The tutorial ramp is 6 by 2 at x 40 and carries the obstacle tag. It starts inactive.
        gm.obsForTutorial = Kit.Obj("TutorialRamp");
        gm.obsForTutorial.tag = "ObsGroundTag";
        gm.obsForTutorial.transform.position = new Vector3(40f, 0f, 0f);
        gm.obsForTutorial.AddComponent<SpriteRenderer>().size = new Vector2(6f, 2f);
        gm.obsForTutorial.AddComponent<BoxCollider2D>();
        gm.obsForTutorial.SetActive(false);
        gm.sandStormObj = Kit.Obj("SandStorm").AddComponent<SandStorm>();
        gm.sandStormObj.stormObjArray = new GameObject[3];
        // There are three storm layers, each with looping audio. Only Storm0 starts active.
        for (int i = 0; i < 3; i++)
        {
            var s = Kit.Obj("Storm" + i, gm.sandStormObj.transform);
            s.AddComponent<SpriteRenderer>();
            s.AddComponent<AudioSource>().loop = true;
            s.SetActive(i == 0);
            gm.sandStormObj.stormObjArray[i] = s;
        }

        // The canvas is placed at local (640, 360) and given a size of 1280 by 720, so its
        // position is half its size.
        var canvas = Ui("Canvas", null, 640f, 360f);
        canvas.sizeDelta = new Vector2(1280f, 720f);
        var c = canvas.transform;
        gm.canvasRoot = canvas.gameObject;
        gm.canvasRootRectTrans = canvas;
        gm.theScoreText = Kit.Txt("ScoreText", c, "0m");
        gm.theGoldText = Kit.Txt("GoldText", c, "0");
        gm.theSpeedText = Kit.Txt("SpeedText", c);
        gm.theGameTimeText = Kit.Txt("TimeText", Ui("TimePanel", c, 0f, 320f));
        gm.theHintText = Kit.Txt("HintText", c, "READY").gameObject;
        gm.staminaSlider = Kit.Sld("StaminaSlider", c);
        gm.oilSlider = Kit.Sld("OilSlider", c);
        gm.heatSlider = Kit.Sld("HeatSlider", c);
        // The nitro bar is a SpriteRenderer with its own material, not a UI Image like the other
        // bars.
        var nitro = Kit.Obj("NitroBar", c).AddComponent<SpriteRenderer>();
        nitro.material = new Material("NitroBar");
        gm.nitroSR = nitro;
        gm.useNitroBtn = Kit.Btn("NitroBtn", c, gm.onUseNitroBtnClicked);
        gm.pauseGameBtn = Kit.Btn("PauseBtn", c, gm.onPauseBtnClicked);
        gm.timeHintImg = Hidden(Kit.Img("TimeHint", c));
        gm.raceStartAnim = Kit.Obj("RaceStartAnim", c);
        gm.raceStartAnim.AddComponent<Animator>();
        gm.raceStartAnim.SetActive(false);
        // Each rig is an empty point at a fixed local position on the canvas. For example, the
        // gold rig is at (-500, 320) and the nitro rig at (500, -300).
        gm.goldPickRig = Ui("GoldRig", c, -500f, 320f);
        gm.timePickRig = Ui("TimeRig", c, 0f, 320f);
        gm.nitroPickRig = Ui("NitroRig", c, 500f, -300f);
        gm.distToGoldRig = Ui("DistToGoldRig", c, 0f, 200f);
        gm.propChangeInfoViewRoot = Ui("PropChangeInfoRoot", c, 0f, 0f);
        gm.bonusInfoViewRoot = Ui("BonusInfoRoot", c, 0f, 0f).gameObject;
        gm.mSandStormInfoView = Ui("SandStormInfoView", c, -560f, 0f).gameObject.AddComponent<SandStormInfoView>();
        gm.mSandStormInfoView.iconImg = Kit.Img("StormIcon", gm.mSandStormInfoView.transform);
        gm.mSandStormInfoView.gameObject.SetActive(false);
        // The controls are built before the tutorial because Tutorial reads the joystick and
        // button transforms from the input manager.
        gm.mMyInputManager = Controls(c);
        gm.mMyTutorialManager = Tutorial(c, gm.mMyInputManager);

        var debug = Ui("DebugPanel", c, 560f, 0f);
        Kit.Btn("ResetBtn", debug, gm.onResetBtnClicked);
        Kit.Btn("JumpBtn", debug, gm.onJumpBtnClicked);
        Kit.Btn("ShowRewardBtn", debug, gm.onShowRewardBtnClicked);
        Kit.Btn("TouchSwitchBtn", debug, gm.onTouchSwitchBtnClicked);
        Kit.Btn("KeyboardBtn", debug, gm.onUseKeyboardBtnClicked);

        // The gray background and the pause, result and revive views all start inactive. The pause
        // and result views share the same restart and back handlers.
        gm.mGrayBg = Hidden(Kit.Img("GrayBg", c)).gameObject;
        gm.mGamePauseView = View("PauseView", c);
        var p = gm.mGamePauseView.transform;
        Kit.Btn("ContinueBtn", p, gm.onContinueBtnClicked);
        Kit.Btn("RestartBtn", p, gm.onRestartBtnClicked);
        Kit.Btn("BackBtn", p, gm.onBackToMainSceneBtnClicked);

        gm.mGameResultView = View("ResultView", c);
        var r = gm.mGameResultView.transform;
        var result = gm.mGameResultView.AddComponent<ResultViewCtrl>();
        result.titleImgForTimeMode = Kit.Img("TimeModeTitle", r);
        result.titleImgForSandStorm = Kit.Img("SandStormTitle", r);
        result.curScoreText = Kit.Txt("ScoreText", r);
        result.curDistText = Kit.Txt("DistText", r);
        result.curGoldText = Kit.Txt("GoldText", r);
        result.recordScoreText = Kit.Txt("RecordText", r);
        result.newRecordHint = Kit.Img("NewRecordHint", r);
        result.newRecordHint2 = Kit.Img("NewRecordHint2", r);
        result.roleImg = Kit.Img("RoleImg", r);
        result.bikeImg = Kit.Img("BikeImg", r);
        Kit.Btn("RestartBtn", r, gm.onRestartBtnClicked);
        Kit.Btn("BackBtn", r, gm.onBackToMainSceneBtnClicked);

        // ReviveView is added to the already inactive object, and its buttons call its own
        // handlers.
        var revive = View("ReviveView", c);
        gm.mReviveView = revive.AddComponent<ReviveView>();
        gm.mReviveView.progCircleImg = Kit.Img("ProgCircle", revive.transform);
        Kit.Btn("AdBtn", revive.transform, gm.mReviveView.onAdBtnClicked);
        Kit.Btn("SkipBtn", revive.transform, gm.mReviveView.onSkipBtnClicked);
    }

    /// <summary>
    /// In Unity, adding a RectTransform to a fresh object replaces its Transform. The position
    /// given is local to the parent.
    /// </summary>
    static RectTransform Ui(string name, Transform parent, float x, float y)
    {
        var rt = Kit.Obj(name, parent).AddComponent<RectTransform>();
        rt.localPosition = new Vector3(x, y, 0f);
        return rt;
    }

    /// <summary>
    /// Hides the image's object and returns the image, so the call can be chained into an
    /// assignment.
    /// </summary>
    static Image Hidden(Image img)
    {
        img.gameObject.SetActive(false);
        return img;
    }

    static GameObject View(string name, Transform parent)
    {
        var go = Ui(name, parent, 0f, 0f).gameObject;
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Each input button is an Image placed at a local position, with a MyInputBtn driven through
    /// Press by a TouchTrigger on the same object.
    /// </summary>
    static MyInputBtn InputBtn(string name, Transform parent, float x, float y)
    {
        var img = Kit.Img(name, parent);
        img.rectTransform.localPosition = new Vector3(x, y, 0f);
        var btn = img.gameObject.AddComponent<MyInputBtn>();
        Press(img.gameObject, btn);
        return btn;
    }

    /// <summary>
    /// The pointer data is ignored: down and up map to the button's touch handlers, and drag is
    /// left unset.
    /// </summary>
    static void Press(GameObject go, MyInputBtn btn)
    {
        var touch = Kit.Touch(go);
        touch.onDown = e => btn.onBtnTouchDown();
        touch.onUp = e => btn.onBtnTouchUp();
    }

    /// <summary>
    /// The joystick sits at (-450, -200), with a 200 by 200 base and its knob centered in it. Its
    /// virtual button is a MyInputBtn on the joystick object. The touch panel repeats the
    /// base-and-knob layout and starts inactive. The six buttons follow, the left, right and speed
    /// buttons on the right side and the up and down buttons on the left.
    /// </summary>
    static MyInputManager Controls(Transform c)
    {
        var root = Ui("Controls", c, 0f, 0f);
        var joy = Ui("JoyStick", root, -450f, -200f).gameObject;
        var stick = joy.AddComponent<MyJoyStick>();
        stick.detectArea = Kit.Img("JoyStickArea", joy.transform).gameObject;
        stick.baseTrans = Ui("JoyBase", joy.transform, 0f, 0f);
        stick.baseTrans.sizeDelta = new Vector2(200f, 200f);
        stick.stickTrans = Ui("JoyKnob", stick.baseTrans, 0f, 0f);
        stick.virtualBtn = joy.AddComponent<MyInputBtn>();
        var panel = Ui("TouchPanel", root, -300f, 0f).gameObject;
        var touch = panel.AddComponent<MyTouchPanel>();
        touch.baseTrans = Ui("TouchBase", panel.transform, 0f, 0f);
        touch.baseTrans.sizeDelta = new Vector2(200f, 200f);
        touch.stickTrans = Ui("TouchKnob", touch.baseTrans, 0f, 0f);
        panel.SetActive(false);
        var input = root.gameObject.AddComponent<MyInputManager>();
        input.mJoyStick = stick;
        input.mMyTouchPanel = touch;
        input.leftBtn = InputBtn("LeftBtn", root, 350f, -250f);
        input.rightBtn = InputBtn("RightBtn", root, 550f, -250f);
        input.upBtn = InputBtn("UpBtn", root, -200f, -150f);
        input.downBtn = InputBtn("DownBtn", root, -200f, -280f);
        input.speedUpBtn = InputBtn("SpeedUpBtn", root, 450f, -100f);
        input.speedDownBtn = InputBtn("SpeedDownBtn", root, 300f, -100f);
        return input;
    }

    /// <summary>
    /// All six hint images start hidden. The casts rely on RectTransforms: the joystick's comes
    /// from Ui, and each button's is its Image's rectTransform.
    /// </summary>
    static MyTutorialManager Tutorial(Transform c, MyInputManager input)
    {
        var t = Ui("Tutorial", c, 0f, 0f).gameObject.AddComponent<MyTutorialManager>();
        t.turnUpAndDownHintImg = Hidden(Kit.Img("TurnHint", t.transform));
        t.turnUpAndDownHintImg2 = Hidden(Kit.Img("TurnHint2", t.transform));
        t.handImg = Hidden(Kit.Img("HandImg", t.transform));
        t.holdHintImg = Hidden(Kit.Img("HoldHint", t.transform));
        t.upArrowImg = Hidden(Kit.Img("UpArrow", t.transform));
        t.downArrowImg = Hidden(Kit.Img("DownArrow", t.transform));
        t.joyStickTrans = (RectTransform)input.mJoyStick.transform;
        t.leftBtnTrans = (RectTransform)input.leftBtn.transform;
        t.rightBtnTrans = (RectTransform)input.rightBtn.transform;
        return t;
    }
}
