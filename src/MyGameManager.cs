/*
 * Runs one race scene. On Start it reads the chosen mode and tutorial progress, spawns the main
 * rider and any NPC riders, and starts the GameLoop coroutine. That coroutine steps through a
 * ready countdown, the playing loop and the ending, and repeats play and ending once more if the
 * player revived. Each frame, Update mirrors the main rider's stats and the sand storm distance
 * into the HUD, while FixedUpdate advances the storm in sandStorm mode. Bonus events reported
 * through showBonusRewardInfo become gold, shown in up to four stacked BonusInfoView slots tracked
 * by bonusInfoViewsDict and bonusInfoViewsPosSlotArray. Pausing and slow motion set the global
 * Time.timeScale, and the result, pause and revive panels share one gray background object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MyGameManager : MonoBehaviour {
	// 游戏模式                 
    [HideInInspector]                                
    public GameMode mGameMode;

    public Image timeHintImg;

    /// <summary>
    /// Active only in sandStorm mode; FixedUpdate pushes it along +x, and play in that mode ends
    /// once it gets within 5 units of the main rider.
    /// </summary>
    public SandStorm sandStormObj;
    private float sandStormMoveSpeedMin = 5f;
    private float sandStormMoveSpeedMax = 20f;
    /// <summary>
    /// The storm starts at the min speed and gains sandStormMoveSpeedAcc per second, worked out in
    /// Start as (20 - 5) / 120 = 0.125, so without a revive it reaches 20 after 120 seconds outside
    /// the ready state.
    /// </summary>
    private float sandStormMoveSpeedToMaxDura = 120f;
    private float sandStormMoveSpeed;
    private float sandStormMoveSpeedAcc;
    /// <summary>
    /// Main rider x minus storm x, so it is positive while the rider leads; refreshed by
    /// updateDistFromSandStorm from both Update and FixedUpdate, and set to 50 by a revive.
    /// </summary>
    private float curDistFromSandStorm;
    public SandStormInfoView mSandStormInfoView;   
    
    public MyTutorialManager mMyTutorialManager;
    /// <summary>
    /// Enabled by setObsSpawn only while tutorials are unfinished.
    /// </summary>
    public GameObject obsForTutorial;

    public MyInputManager mMyInputManager;

    public ReviveView mReviveView;
    /// <summary>
    /// Set by reviveGame and cleared in RoundEnding when no revive is offered; GameLoop replays
    /// play and ending while it is true, and the !useRevive check in RoundEnding allows only one
    /// revive per race.
    /// </summary>
    private bool useRevive;
    /// <summary>
    /// True while the revive panel is up; RoundEnding waits on it, so reviveGame or skipReviveGame
    /// (through hideReviveView) must run before the ending can continue.
    /// </summary>
    private bool isShowReviveView;

    /// <summary>
    /// Read once in Start into m_StartWait, so later changes do not affect the current race; it is
    /// the scaled-time countdown that RoundStarting waits before play.
    /// </summary>
    public float m_StartDelay = 3f;             
    private float m_EndDelay = 3f;  

    /// <summary>
    /// Targets that pick-up reward popups fly to, chosen by reward type in showGetRewardInfo;
    /// distToGoldRig is instead the start point of the distance-gold popup at the end.
    /// </summary>
    public Transform goldPickRig;
    public Transform timePickRig;
    public Transform nitroPickRig;
    public Transform distToGoldRig;

    // ui
    public GameObject canvasRoot;
    public RectTransform canvasRootRectTrans;
    public RectTransform propChangeInfoViewRoot; 
    public GameObject bonusInfoViewRoot;
    public GameObject raceStartAnim;
    public Slider staminaSlider;
    public Slider oilSlider;
    public Slider heatSlider;
    /// <summary>
    /// Its material's _HeatBar float is driven from the main rider's nitro percent every frame.
    /// </summary>
    public SpriteRenderer nitroSR;
    public Button useNitroBtn;
    public Button pauseGameBtn;
    public Text theScoreText;
    public Text theGoldText;
    public Text theSpeedText;
    public GameObject theHintText; 
    public Text theGameTimeText;
    // bonus info
    public GameObject bonusInfoViewPrefab;
    /// <summary>
    /// A value above zero replaces the random NPC bike or role number; -1 leaves both random.
    /// </summary>
    private int testNPCBikeIndex = -1;
    private int testNPCRoleIndex = -1;
    private List<GameObject> bonusInfoViewsArray;
    /// <summary>
    /// Holds at most one live BonusInfoView per bonus type; entries are added when a view is
    /// created and removed only by removeBonusInfoViewWithDelay, which also frees the view's slot.
    /// </summary>
    private Dictionary<BonusInfoType, BonusInfoView> bonusInfoViewsDict;
    /// <summary>
    /// A value of true means the slot is free; slot i is drawn 84 units lower than slot 0.
    /// </summary>
    private List<bool> bonusInfoViewsPosSlotArray;      // 用于定位 bonusInfoView 
    /// <summary>
    /// Gold earned this race, shown in theGoldText; reset in RoundStarting and credited to the
    /// player's saved gold by showGameResultView.
    /// </summary>
    private int bonusGold;
    /// <summary>
    /// Fly-overs counted during the current jump; reset on landing or on losing the bike.
    /// </summary>
    private int flyoverObsCount;
    /// <summary>
    /// The next obstacle whose endX the main rider must pass while airborne; fetched lazily from
    /// MapManager and cleared on landing.
    /// </summary>
    private Obstacle obsToCheck;

    // 结果
    public GameObject mGameResultView;
    public GameObject mGamePauseView;
    private ResultViewCtrl mResultViewCtrl;
    public GameObject mGrayBg;

    public MapManager mMapManager;
    public CamCtrl mCamCtrl;
  
    /// <summary>
    /// playerNum caps how many riders exist at once: 1 during the tutorial, otherwise
    /// playerNumForPlaying (4), chosen by setPlayerNum before spawning.
    /// </summary>
    private int playerNum = 1;
    private int playerNumForPlaying = 4;
    public GameObject m_PlayerPrefab;

    /// <summary>
    /// curGameTime counts down from gameTimeLimit and ends a normal race at 0; curGameTimePlayed
    /// only grows, in FixedUpdate while status is playing, and times the tutorial hints.
    /// </summary>
    private float gameTimeLimit = 60f;
    private float curGameTime;
    private float curGameTimePlayed;
    [HideInInspector]
    public GameStatus curGameStatus;
    /// <summary>
    /// Index 0 is always the main rider: it is added first in SpawnAllPlayers, and
    /// checkAndUpdatePlayers never removes index 0.
    /// </summary>
    private List<PlayerControl> mPlayerCtrlsArray; 
    private List<int> tmpIndexToDestroyArray;
    /// <summary>
    /// Set from the main rider in SpawnAllPlayers and shared with MapManager and CamCtrl; most
    /// position math here reads it, so it must exist before GameLoop runs.
    /// </summary>
    private Transform mainRoleTrans;
    [HideInInspector]
    public PlayerControl mainRolePlayerCtrl;
    private AudioListener mainRoleAudioListener;
    /// <summary>
    /// Keeps NPC roles from repeating the main rider's role in getNpcRoleId; it is filled while
    /// player 0 spawns, before any NPC asks for a role.
    /// </summary>
    private string mainRoleId = "";

    private WaitForSeconds m_StartWait;
    private WaitForSeconds m_EndWait;

    /// <summary>
    /// Order matters here: tutorial data must load before allTutorFinished is read for the mode,
    /// player count and obstacle start, and setPlayerNum must come before SpawnAllPlayers.
    /// </summary>
    void Start() 
    { 
        // 游戏初始化
        mGameMode = GameDataManager.Instance.curGameMode;
        GameDataManager.Instance.mMyGameManager = this;          // 像 GameDataManager.Instance.mMyGameManager 这种调用就不会有问题
        
        mMyTutorialManager.initTutorData();

        if (!mMyTutorialManager.allTutorFinished) { // 新手引导未完
            mGameMode = GameMode.normal;                            // 新手引导时只能是 normal 模式
            mMyInputManager.useKeyBoard = false;
        }

        bonusInfoViewsPosSlotArray = new List<bool>(); 
        for (int i = 0; i < 4; i++) {   // 正常情况下最多显示3条，其实无所谓，显示4条没见过
            bonusInfoViewsPosSlotArray.Add(true);      
        }

        setPlayerNum();
        setObsSpawn();              // 由于刷障碍时会根据障碍的类型来生成道具，所以要先把障碍物修改好
 
        // 对于不同的gameMode, 需要使用的一些组件，可能不一样，所以在这里进行控制
        if (mGameMode == GameMode.sandStorm) {
            sandStormObj.gameObject.SetActive(true);
            theGameTimeText.transform.parent.gameObject.SetActive(false);
            sandStormMoveSpeed = sandStormMoveSpeedMin;
            sandStormMoveSpeedAcc = (sandStormMoveSpeedMax - sandStormMoveSpeedMin) / sandStormMoveSpeedToMaxDura;
            // 沙尘暴的初始位置要修改一下
            Vector3 pos = sandStormObj.transform.position;
            // The storm starts at x = -30, so at the start the rider leads it by the rider's
            // starting x plus 30.
            pos.x = -30f;
            sandStormObj.transform.position = pos;
        }
        else {
            sandStormObj.gameObject.SetActive(false);
            theGameTimeText.transform.parent.gameObject.SetActive(true);
        }

        mResultViewCtrl = mGameResultView.GetComponent<ResultViewCtrl>();

        m_StartWait = new WaitForSeconds (m_StartDelay);            // 这里的是游戏开始前的等待时间
        m_EndWait = new WaitForSeconds (m_EndDelay);                // 这个是游戏开始后玩家掉落后的等待时间

        // These lists must exist before SpawnAllPlayers adds to mPlayerCtrlsArray and before any
        // bonus popup is requested.
        mPlayerCtrlsArray = new List<PlayerControl>();
        tmpIndexToDestroyArray = new List<int>();                      

        bonusInfoViewsArray = new List<GameObject>();
        bonusInfoViewsDict = new Dictionary<BonusInfoType, BonusInfoView>();

        mReviveView.mMyGameManager = this;

        // Spawning must come before GameLoop starts, because RoundStarting runs its first steps at
        // once and reads mainRoleTrans.
        SpawnAllPlayers();
        StartCoroutine (GameLoop ());   // 这里不断循环调用，使整个游戏得以进行

        // Other components raise these events with a type, a message and a world position; the
        // matching RemoveListener calls are in OnDestroy.
        EventCenter.AddListener<int, string, Vector3>(EventType.showPickUpRewardInfo, showPickUpRewardInfo); 
        EventCenter.AddListener<int, string, Vector3>(EventType.showPropChangeInfo, showPropChangeInfoView); 
    }

    /// <summary>
    /// Returns the lowest free slot index, or -1 when all four are taken, in which case callers
    /// skip the popup. For example, with slots 0 and 1 taken it returns 2.
    /// </summary>
    int getOneAvailableBonusInfoViewPosSlot() {
        int targetIndex = -1;
        for (int i = 0; i < 4; i++) {
            if (bonusInfoViewsPosSlotArray[i]) {
                targetIndex = i;
                break;
            }
        }
        return targetIndex;
    }
 
    /// <summary>
    /// Must run after initTutorData. During the tutorial only one rider is used, so no NPCs spawn
    /// at the start and checkAndUpdatePlayers never adds any.
    /// </summary>
    public void setPlayerNum() {
        if (!mMyTutorialManager.allTutorFinished) { // 新手引导未完
            playerNum = 1;
        }
        else {   // 新手引导以后，放开玩家数量
            playerNum = playerNumForPlaying;
        }
    }

    /// <summary>
    /// During the tutorial the first obstacle group starts at x 115 and a fixed tutorial obstacle
    /// is turned on; otherwise the value is left as MapManager has it.
    /// </summary>
    public void setObsSpawn() {
        if (!mMyTutorialManager.allTutorFinished) { // 新手引导未完
            mMapManager.curObstacleGroupStartX = 115f;
            obsForTutorial.SetActive(true);
        }
    }
    
    /// <summary>
    /// Runs every rendered frame, paused or not, so the HUD stays in step with the main rider.
    /// </summary>
    void Update() {
        // 分数更新
        theScoreText.text = string.Format("{0:F0}m", mMapManager.curMainRolePosX);

        // stamina slider update
        if (mainRolePlayerCtrl) {
            oilSlider.value = mainRolePlayerCtrl.getOilPercent();
            staminaSlider.value = mainRolePlayerCtrl.getStaminaPercent();
            heatSlider.value = mainRolePlayerCtrl.getHeatPercent();
            nitroSR.material.SetFloat("_HeatBar", mainRolePlayerCtrl.getNitroPercentForDisplay());
            
            // The nitro button is usable exactly when the nitrogen store reports enough for a
            // boost; onUseNitroBtnClicked also requires the playing state.
            if (mainRolePlayerCtrl.mBikeMovement.mNitrogen.hasEnoughValue()) {
                useNitroBtn.interactable = true;
            }
            else {
                useNitroBtn.interactable = false;
            }
        }

        // sandstorm
        if (mGameMode == GameMode.sandStorm) {
            if (curGameStatus == GameStatus.playing || curGameStatus == GameStatus.ending) {       // ending 时也会继续播放，由于该界面时半透明的，所以可能会被玩家看到，不隐藏会显得游戏不够专业
                mSandStormInfoView.gameObject.SetActive(true);
                updateDistFromSandStorm();
                mSandStormInfoView.updateViewWithSandStormDist(curDistFromSandStorm);     
            }
            else {
                mSandStormInfoView.gameObject.SetActive(false);
            }
        }
        else {
            mSandStormInfoView.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unregisters the two handlers added in Start, so the event system keeps no reference to this
    /// destroyed manager.
    /// </summary>
    void OnDestroy() {
        EventCenter.RemoveListener<int, string, Vector3>(EventType.showPickUpRewardInfo, showPickUpRewardInfo); 
        EventCenter.RemoveListener<int, string, Vector3>(EventType.showPropChangeInfo, showPropChangeInfoView);
    }

    public void showPickUpRewardInfo(int type, string msg, Vector3 pos) {      // 捡道具获得的奖励显示
        showGetRewardInfo(type, msg, pos, true);
    }

    /// <summary>
    /// Loads the popup prefab from Resources on every call and does nothing if it is missing. With
    /// isWorldPos set, the position is projected from world space onto the canvas; otherwise pos is
    /// assigned directly as the transform position, as for distToGoldRig. The popup flies to the
    /// rig for gold, time or power, and to Vector3.zero for any other type.
    /// </summary>
    public void showGetRewardInfo(int type, string msg, Vector3 pos, bool isWorldPos = true, float dura = 2f) {         // 捡道具获得的奖励显示
        GameObject prefabToShow = Resources.Load<GameObject>("prefabs/UI/PickUpRewardView");
        if (prefabToShow) {
            GameObject UIObjTmp = Instantiate(prefabToShow, canvasRootRectTrans);
            if (isWorldPos) {
                RectTransform rectTransTmp = UIObjTmp.GetComponent<RectTransform>();
                World2UI(pos, canvasRootRectTrans, rectTransTmp);
            }
            else {
                UIObjTmp.transform.position = pos;
            }

            PickUpRewardView p = UIObjTmp.GetComponent<PickUpRewardView>();
            p.setIconAndText(type, msg);
           
            Vector3 desPosTmp = Vector3.zero;
            if (type == (int)RewardType.gold) {
                desPosTmp = goldPickRig.position;
            }
            else if (type == (int)RewardType.time) {
                desPosTmp = timePickRig.position;
            }
            else if (type == (int)RewardType.power) {
                desPosTmp = nitroPickRig.position;
            }
            
            p.showAnimWithDesPos(desPosTmp, dura);
            // The wait uses scaled time, so the object stays while paused. It is destroyed once
            // its dura-long animation is over.
            StartCoroutine (destroyWithDelay(dura, UIObjTmp));
        }
    }

    /// <summary>
    /// Works like showGetRewardInfo but with no fly-to animation: the popup is placed from a world
    /// position, parented under propChangeInfoViewRoot, and destroyed after 1 scaled second.
    /// </summary>
    public void showPropChangeInfoView(int type, string msg, Vector3 pos) {
        GameObject prefabToShow = Resources.Load<GameObject>("prefabs/UI/PropChangeInfoView");
        if (prefabToShow) {
            GameObject UIObjTmp = Instantiate(prefabToShow, propChangeInfoViewRoot);
            UIObjTmp.GetComponent<PickUpRewardView>().setIconAndText(type, msg);
            RectTransform rectTransTmp = UIObjTmp.GetComponent<RectTransform>();
            World2UI(pos, canvasRootRectTrans, rectTransTmp);
            StartCoroutine (destroyWithDelay(1.0f, UIObjTmp));  
        }   
    }

    // 当游戏中不同的 mainRolePos 改变后，UI 的位置，也会发生变化，所以这里提供了一种能够实时计算位置的方法，而不是计算一次死的位置
    public void setUIPosWithMainRolePos(RectTransform uiTarget, Vector3 deltaPos) {
        // Needs mainRoleTrans, so it only works after SpawnAllPlayers; calling it every frame
        // keeps a UI element at a fixed world offset from the rider.
        World2UI(mainRoleTrans.position + deltaPos, canvasRootRectTrans, uiTarget);
    }

    /// <summary>
    /// Projects a world point to the screen with Camera.main, converts it into uiParent's local
    /// space and uses the result as uiTarget's anchoredPosition. A null camera argument is the form
    /// RectTransformUtility takes for a Screen Space - Overlay canvas.
    /// </summary>
    public void World2UI(Vector3 wpos, RectTransform uiParent, RectTransform uiTarget)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(wpos);
        Vector2 obj_C_Pos2 = new Vector2(screenPos.x, screenPos.y);
        Vector2 offset;
        
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiParent, obj_C_Pos2, null, out offset);

        uiTarget.anchoredPosition = offset;
    }

    /// <summary>
    /// Uses scaled time, so objects scheduled for removal stay while the game is paused.
    /// </summary>
    IEnumerator destroyWithDelay(float delay, GameObject tmpObj) {
        yield return new WaitForSeconds(delay);
        Destroy(tmpObj);
    }

    // ----------------------------------
    public void restartGame() {             // 重启游戏
        // Time.timeScale survives scene loads, so the pause is lifted before reloading; without
        // this the new scene would start frozen.
        resuemeGame();
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");   
    }

    public void backToMainScene() {         // 返回主界面                
        resuemeGame();
        GameDataManager.Instance.mMySoundManager.stopPlaySound();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");   
    }


    /// <summary>
    /// Credits every enabled checkpoint whose x is behind the main rider, handing the main rider's
    /// PlayerControl to each one.
    /// </summary>
    public void getPassedCheckStationRewardIfNeeded() {
        CheckPoint tmpCheckPoint;
        for (int i = 0; i < mMapManager.checkPointArray.Count; i++) {
            tmpCheckPoint = mMapManager.checkPointArray[i];
            if (tmpCheckPoint.isEnabled) {
                if (tmpCheckPoint.transform.position.x < mainRoleTrans.position.x) {
                    tmpCheckPoint.onPlayerReachCheckPoint(mainRolePlayerCtrl);                // 到达过点
                }
            }
        }
    }

    /// <summary>
    /// Called from the revive panel when a revive is granted. Setting useRevive makes GameLoop run
    /// another play and ending pass. In sandStorm mode the gap is set back to 50 and the storm
    /// speed is cut to 30% but never below the minimum, e.g. 18 becomes 5.4 and 12 becomes 5. In
    /// other modes 20 seconds are added to the clock.
    /// </summary>
    public void reviveGame() {
        GameDataManager.Instance.mMyAdvManager.resetShowAdCounterForGameEnd();
        useRevive = true;

        float tmpDistFromSandStorm = 0f;

        // nitro and stamina replenish
        // 重置 油量可用  体力和微幅能量
        if (mGameMode == GameMode.sandStorm) {
            tmpDistFromSandStorm = 50f;
            curDistFromSandStorm = tmpDistFromSandStorm;
            sandStormMoveSpeed *= 0.3f;
            if (sandStormMoveSpeed < sandStormMoveSpeedMin) {
                sandStormMoveSpeed = sandStormMoveSpeedMin;
            }
        }
        else {
            addGameTime(20f);
        }

        mainRolePlayerCtrl.setStaminaAndNitroToFull();

        // Rider stats are reset when the rider is off the bike, and always in sandStorm mode,
        // where the gap of 50 is passed along.
        if (!mainRolePlayerCtrl.mRoleCtrl.isOnBike || mGameMode == GameMode.sandStorm) {
            mainRolePlayerCtrl.resetPlayerStats(tmpDistFromSandStorm);
        }

        // Clearing isShowReviveView lets the waiting loop in RoundEnding move on.
        hideReviveView();                                                        
    }

    /// <summary>
    /// Leaves useRevive false, so RoundEnding goes on to the result screen.
    /// </summary>
    public void skipReviveGame() {
        hideReviveView();
    }

    // 获取其他玩家列表
    public List<PlayerControl> getOtherPlayersList(PlayerControl tmpPlayer) {
        List<PlayerControl> pList = new List<PlayerControl>();          // 该方法调用在各种对象之间传递，有时 Update 方法还没有执行，如果数组不实例化 null 为将访问不到
        for (int i = 0; i < mPlayerCtrlsArray.Count; i++) {
            if (mPlayerCtrlsArray[i] != tmpPlayer) {
                pList.Add(mPlayerCtrlsArray[i]);
            }
        }
        return pList;
    }

    // ------------------------------------------
	private void SpawnAllPlayers() {                                        // 初始化玩家
        
        for (int i = 0; i < playerNum; i++) {
            GameObject playerObj = Instantiate (m_PlayerPrefab);
            playerObj.transform.parent = mMapManager.transform;
            
            PlayerControl controller = playerObj.GetComponent<PlayerControl>();
            controller.mMyGameManager = this;
            mPlayerCtrlsArray.Add(controller);

            string bikeTmpId, roleTmpId;
            if (i == 0) {
                bikeTmpId = GameDataManager.Instance.mPlayerCustomData.curUsingBikeId;
                roleTmpId = GameDataManager.Instance.mPlayerCustomData.curUsingRoleId;
                mainRoleId = roleTmpId;
            }
            else {
                bikeTmpId = getNpcBikeId();
                roleTmpId = getNpcRoleId();
            }
            
            // 在初始化前先设置标志适配新的剧情动画，这些标志是为了能够适配新的剧情动画
            if (i == 0) {
                controller.isMainRole = true;
            }
            controller.Setup(i + 1, roleTmpId, bikeTmpId);

            if (i == 0) {
                mainRolePlayerCtrl = controller;
                // A spatialBlend of 0 plays the main bike's engine as 2D sound, and the
                // AudioListener on the main rider's role object makes all other 3D sound relative
                // to that rider.
                controller.mBikeMovement.mAudioSource.spatialBlend = 0;
                controller.mBikeMovement.mTrackMove.useSmoothChange = true;
                controller.mRoleCtrl.mTrackMove.useSmoothChange = true;

                // The camera and the map both follow this same transform.
                mainRoleTrans = controller.getRoleTranform();
                mMapManager.mainRoleTrans = mainRoleTrans;
                mCamCtrl.mainRoleTrans = mainRoleTrans;

                mainRolePlayerCtrl.setEnableAIControl(false);
                mainRoleAudioListener = controller.mRoleCtrl.gameObject.AddComponent<AudioListener>();
            }
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so ids run from Bike1 to Bike6.
    /// </summary>
    string getNpcBikeId() {
        int bikeTmpId = Random.Range(1,7);
        if (testNPCBikeIndex > 0) {
            bikeTmpId = testNPCBikeIndex;
        }
        return "Bike" + bikeTmpId;
    }

    /// <summary>
    /// Rerolls until the role differs from mainRoleId, though two NPCs may still share a role. A
    /// positive testNPCRoleIndex skips the check.
    /// </summary>
    string getNpcRoleId() {
        string roleTmpId = "";
        if (testNPCRoleIndex > 0) {
            roleTmpId = "Role" + testNPCRoleIndex;
        }
        else {
            roleTmpId = getOneRandomRoleId();
            while (roleTmpId == mainRoleId) {
                roleTmpId = getOneRandomRoleId();
            }
        }
        return roleTmpId;
    }

    string getOneRandomRoleId() {
        int roleTmpIndex = Random.Range(1,7);
        return "Role" + roleTmpIndex;
    }

    /// <summary>
    /// Does not run while Time.timeScale is 0, so neither the played-time counter nor the storm
    /// advances during a pause. The storm moves in every state except ready, including ending,
    /// which is how RoundEnding waits for it to reach the rider.
    /// </summary>
    void FixedUpdate() {
        if (curGameStatus == GameStatus.playing) {
            curGameTimePlayed += Time.fixedDeltaTime;
        }
        
        if (mGameMode == GameMode.sandStorm) {          // 沙尘暴
            if (curGameStatus != GameStatus.ready) {
                // Speed rises before the move: one default 0.02 s step at speed 5 with acc 0.125
                // gives 5.0025 and a move of about 0.1.
                sandStormMoveSpeed += sandStormMoveSpeedAcc * Time.fixedDeltaTime;
                Vector3 pos = sandStormObj.transform.position;
                pos.x += sandStormMoveSpeed * Time.fixedDeltaTime;
                sandStormObj.transform.position = pos;
                updateDistFromSandStorm();
            }
        }
    }

    /// <summary>
    /// Positive while the rider leads the storm; checkIfGameFinish ends sandStorm play below 5, and
    /// RoundEnding waits until it reaches 0.
    /// </summary>
    void updateDistFromSandStorm() {
        curDistFromSandStorm = mainRoleTrans.position.x - sandStormObj.transform.position.x;
    }

    // 游戏状态管理
	private IEnumerator GameLoop () {              
		yield return StartCoroutine (RoundStarting ());     // 游戏开始之前的事
		yield return StartCoroutine (RoundPlaying());	    // 游戏进行中
		yield return StartCoroutine (RoundEnding());	    // 游戏结束后展示
        while (useRevive) {
            yield return StartCoroutine(RoundPlaying());
		    yield return StartCoroutine (RoundEnding());
        }
	}

    /// <summary>
    /// Resets the clock to 60, the status to ready and the race gold to 0, then waits m_StartWait
    /// in scaled time while the start animation plays.
    /// </summary>
    private IEnumerator RoundStarting () {                  // 游戏开始之前之前的事
        curGameTime = gameTimeLimit;
        curGameStatus = GameStatus.ready;
        bonusGold = 0;
        updateGameTimeLabel();

        if (mGameMode == GameMode.sandStorm) {
            updateDistFromSandStorm();
        }

        raceStartAnim.SetActive(true);
        GameDataManager.Instance.mMySoundManager.playSoundEffect ("raceBeginBikePrepare", false, false);

        yield return m_StartWait;
    }

    /// <summary>
    /// During the tutorial the first hint freezes time and polls every frame until that step is
    /// done; coroutines still step while the time scale is 0. After that it enables all riders and
    /// loops once per frame until checkIfGameFinish is true, counting down time, pruning or adding
    /// NPCs and tracking fly-overs.
    /// </summary>
    private IEnumerator RoundPlaying() {    // 游戏开始游戏
        // 引导部分
        if (!mMyTutorialManager.allTutorFinished) { 
            // 游戏开始就文字开始显示控制（新手引导只有第一个数据是游戏开始就显示文字）
            mMyTutorialManager.showTutorHint();
            pauseGame();
            while (!mMyTutorialManager.checkIfCurTutorIsFinished()) {       // 这里需要对上文字和具体操作
                yield return null;
            }
            resuemeGame();
            mMyTutorialManager.hideTutorHint();     
            mMyTutorialManager.prepareForNextTutor();
        }
        curGameStatus = GameStatus.playing;
        theHintText.SetActive(false);   
        raceStartAnim.SetActive(false); 
        EnablePlayerControl();

        // 游戏开始到游戏结束这段时间
        while (!checkIfGameFinish ()) {
            if (!mMyTutorialManager.allTutorFinished) { // 新手引导未完
                // 游戏开始后 3 秒钟前肯定是控制说明
                // 游戏开始 3 ～ 4 秒之间会出现   〈〈〈 MOVE 〉〉〉
                if (curGameTimePlayed >= 3 && curGameTimePlayed < 4 && mMyTutorialManager.checkIfHasTutorWithStatus(TutorialId.moveUp, TutorialStatus.prepare)) {  // 会 moveUP 提示
                    mMyTutorialManager.showTutorHint();
                    pauseGame();
                    while (!mMyTutorialManager.checkIfCurTutorIsFinished()) {
                        yield return null;
                    }
                    resuemeGame();
                    mMyTutorialManager.hideTutorHint();
                    mMyTutorialManager.prepareForNextTutor();
                }
                // 游戏开始大于 4 秒后出现 〈〈〈 SLOW DOWN 〉〉〉 提示  
                else if (curGameTimePlayed >= 4 && mMyTutorialManager.checkIfHasTutorWithStatus(TutorialId.moveDown, TutorialStatus.prepare)) {  // 会 moveDown 提示
                    mMyTutorialManager.showTutorHint();
                    pauseGame();
                    while (!mMyTutorialManager.checkIfCurTutorIsFinished()) {
                        yield return null;
                    }
                    resuemeGame();
                    mMyTutorialManager.hideTutorHint();
                    mMyTutorialManager.prepareForNextTutor();
                }
            }

            // 游戏时间积减
            if (gameTimeLimit > 0 && curGameTime > 0) {
                // Uses scaled deltaTime, so the clock stops while paused and runs slower during
                // slow motion.
                subGameTime(Time.deltaTime);
            }

            if (gameTimeLimit > 0) {
                updateGameTimeLabel();
            }

            checkAndUpdatePlayers();
            // 通过 obstacle 障碍之间的差值（一跃飞越的障碍数）判断是否需要奖励金币
            updateFlyOverObstacleBonus();
            yield return null;
        }

        // 这里的说明游戏进行中已经停止运行
        updateFlyOverObstacleBonus();
    }

    /// <summary>
    /// Normal mode ends when no time is left, sandStorm mode when the storm is under 5 units
    /// behind, and any mode when the main rider cannot go on; any other mode ends only on that last
    /// check.
    /// </summary>
    bool checkIfGameFinish() {

        // 1. 到达终点 && 终点条件
        bool isFinish = false;
        if (mGameMode == GameMode.normal) {
            if (gameTimeLimit > 0 && curGameTime <= 0) {            // 1. 正常模式下游戏时限走到 0 点（到达终点）
                isFinish = true;
            }
        }
        else if (mGameMode == GameMode.sandStorm) {
            if (curDistFromSandStorm < 5) {                         // 2. 逃(离危险区域小于5米）
                isFinish = true;
            }
        }

        if (!mainRolePlayerCtrl.canStillGo()) {                     // 3. 机车耗油 or 选手体力
            isFinish = true;
        }

        return isFinish;
    }

    /// <summary>
    /// Normal mode waits m_EndWait; sandStorm mode starts the storm effects and waits until the
    /// storm has caught the rider. The revive offer appears only when ads are on, a rewarded ad is
    /// ready and no revive was used yet; otherwise useRevive is cleared, which ends the revive loop
    /// in GameLoop.
    /// </summary>
    private IEnumerator RoundEnding() {     // 游戏结束展示
        updateFlyOverObstacleBonus();

        // 1. 展示游戏奖励情形
        updateGameTimeLabel();
        curGameStatus = GameStatus.ending;
        
        if (mGameMode == GameMode.normal) {             // 1. 到达终点 && 终点条件
            yield return m_EndWait;
        }
        else {     // ２.逃（离危险区域小于5米）
            // 展示动画
            GameDataManager.Instance.mMySoundManager.playSoundEffect ("sandStormGameOver", true, false);
            sandStormObj.activeAllStormObjs();
            while (curDistFromSandStorm > 0) {
                yield return null;
            }
        }

        curGameStatus = GameStatus.finished;
        // 游戏结束
        updateFlyOverObstacleBonus();

        // 3. 看视频复活游戏
        if (GameDataManager.Instance.useAd && 
            GameDataManager.Instance.mMyAdvManager.rewardAdIsAvailable() 
            && !useRevive) {            // 没有复活
            // Time is frozen while the panel is open; the loop waits for reviveGame or
            // skipReviveGame.
            showReviveView();
            pauseGame();
            while (isShowReviveView) {
                yield return null;
            }
            resuemeGame();
        }
        else {
            useRevive = false;
        }

        if (!useRevive) {                     // 3.1 没有复活
            pauseGameBtn.gameObject.SetActive(false);

            // Realtime waits keep the end sequence moving whatever Time.timeScale is. The
            // distance-gold popup shows first, and the gold is credited at 80% of its 2 s
            // animation.
            float dura = 2;                 // 把跑的距离转换给玩家显示
            showAddDistGoldAnim(dura);
            yield return new WaitForSecondsRealtime(dura * 0.8f);

            addBonusGoldCoin(calculateGoldEarnedForDist());             // 真正的金币累加
            yield return new WaitForSecondsRealtime(1f);                // 暂停

            if (mGameMode == GameMode.sandStorm) {
                sandStormObj.setSoundMute(true);
            }
            
            // Freezes the scene behind the result panel; restartGame and backToMainScene lift the
            // pause before loading a scene.
            pauseGame();
            
            showGameResultView();
            curGameStatus = GameStatus.finished;
        }
        else {                                  // 3.2 复活
            // A revive returns straight to playing, and GameLoop then starts RoundPlaying again.
            curGameStatus = GameStatus.playing;
            resuemeGame();
        }
    }

    /// <summary>
    /// Loads the 10s or 20s sprite, shows it at full alpha and fades it out over 2 seconds with
    /// DOTween.
    /// </summary>
    void showTimeHint(bool isLast10Sec) {
        timeHintImg.gameObject.SetActive(true);
        string timeImgListPath = "pic/UI/GameScene/";
        if (isLast10Sec) {
            timeHintImg.overrideSprite = Resources.Load <Sprite>(timeImgListPath + "10s");
        }
        else {
            timeHintImg.overrideSprite = Resources.Load <Sprite>(timeImgListPath + "20s");
        }
        timeHintImg.SetNativeSize();

        Color tmpColor = timeHintImg.color;
        tmpColor.a = 1;
        timeHintImg.color = tmpColor;

        timeHintImg.DOFade(0, 2);
    }

    /// <summary>
    /// Only shows the popup; the gold itself is added later in RoundEnding. A distance under 10
    /// gives 0 gold and no popup.
    /// </summary>
    void showAddDistGoldAnim(float dura) {
        int goldTmp = calculateGoldEarnedForDist();
        string goldShowStr = "+" + goldTmp;
        if (goldTmp > 0) {
            showGetRewardInfo((int)RewardType.gold, goldShowStr, distToGoldRig.position, false, dura);
        }
    }

   /// <summary>
   /// Turns on control for every rider in the list, NPCs included.
   /// </summary>
   void EnablePlayerControl () {
		for(int i = 0; i < mPlayerCtrlsArray.Count; i++) {             
			mPlayerCtrlsArray[i].setEnableControl (true);              
		}
	}

	void DisablePlayerControl () {
		for(int i = 0; i < mPlayerCtrlsArray.Count; i++) {             
			mPlayerCtrlsArray[i].setEnableControl (false);              
		}
	}

    /// <summary>
    /// Only normal mode has a visible clock; in sandStorm mode the clock's parent object is hidden
    /// in Start.
    /// </summary>
    void updateGameTimeLabel() {    // 游戏时间的界面显示
        if (mGameMode == GameMode.normal) {
            theGameTimeText.text = GameDataManager.Instance.getTimeStringWithTime(curGameTime);
        }
    }


    /// <summary>
    /// Starts at index 1 so the main rider is never removed, and steps i back after RemoveAt so the
    /// next rider is not skipped. Once only the main rider is left and more riders are allowed, it
    /// spawns Random.Range(1, playerNum) NPCs, which is 1 to 3 when playerNum is 4.
    /// </summary>
    void checkAndUpdatePlayers() {
       // 1. player 整理
        for (int i = 1; i < mPlayerCtrlsArray.Count; i++) {
            GameObject roleTmpObj = mPlayerCtrlsArray[i].mRoleCtrl.gameObject;
            if (mMapManager.checkIfPosOfOneGameObjectIsOutOfView(roleTmpObj, 30f)) {
                Destroy(mPlayerCtrlsArray[i].gameObject);
                mPlayerCtrlsArray.RemoveAt(i);
                i--;
            }
        }

        // 2. player 增加游戏的进行
        if (mPlayerCtrlsArray.Count <= 1 && playerNum > 1) {                // 只剩主角，并且允许的最大的玩家数大于 1，那么就加游戏玩家
            int tmpNum = Random.Range(1, playerNum);
            for(int i = 0; i < tmpNum; i++) {
                spawnOnePlayerAtRandom();
            }
        }
    }

    // 随机生成 NPC
    public void spawnOnePlayerAtRandom() {
        int startTrackTmp;
        float offsetPosXTmp = 15;

        startTrackTmp = Random.Range(1,5);
        if (Random.Range(0, 2) == 0) {
            offsetPosXTmp = -10f;
        }

        float tmmpCurEnemyX = 0;
        if (offsetPosXTmp >= 0) {
            tmmpCurEnemyX = mMapManager.getNearestPlatGroundPosXOnTheRight(mainRoleTrans.position.x + offsetPosXTmp, false);
        }
        else {
            tmmpCurEnemyX = mMapManager.getNearestPlatGroundPosXOnTheLeft(mainRoleTrans.position.x + offsetPosXTmp);
        }

        GameObject playerObjTmp = Instantiate (m_PlayerPrefab);
        playerObjTmp.transform.parent = mMapManager.transform;
        Vector3 posObjTmp = playerObjTmp.transform.position;
        posObjTmp.x = tmmpCurEnemyX;
        playerObjTmp.transform.position = posObjTmp;

        PlayerControl controller = playerObjTmp.GetComponent<PlayerControl>();
        controller.mMyGameManager = this;
        mPlayerCtrlsArray.Add(controller);

        string temBikeId = getNpcBikeId();
        string temRoleId = getNpcRoleId();
        controller.Setup(startTrackTmp, temRoleId, temBikeId, true);
    }

    /// <summary>
    /// Called every play frame and again around the end. While the main rider is airborne on the
    /// bike, passing the last checkpoint or the current obstacle's endX each adds one fly-over and
    /// updates the preview. Landing turns a nonzero count into an earned bonus, and losing the bike
    /// turns it into a failed one; either way the count and the tracked obstacle reset.
    /// </summary>
    void updateFlyOverObstacleBonus () {					// 通过与 Mapmanager 中 obstacles（障碍物）距离的判断，来处理奖励动画
        if (mainRolePlayerCtrl.mBikeMovement.hasDriver) {
            if (!mainRolePlayerCtrl.mBikeMovement.getIsOnGround()) {
                bool shouldAddRader = false;
                // checkStation type bonus
                if (!mainRolePlayerCtrl.hasTouchedCheckStation && mainRolePlayerCtrl.lastPassedCheckPoint != null 
                            && mainRoleTrans.position.x - mainRolePlayerCtrl.lastPassedCheckPoint.transform.position.x > 0.5f) {
                    flyoverObsCount ++;
                    shouldAddRader  = true;
                    mainRolePlayerCtrl.hasTouchedCheckStation = false;
                    mainRolePlayerCtrl.lastPassedCheckPoint = null;
                }

                // obs type bonus
                float roleXTmp = mainRoleTrans.localPosition.x;
                if(obsToCheck == null) {
                    obsToCheck = mMapManager.getNextObs(roleXTmp);
                }
                if (obsToCheck && roleXTmp > obsToCheck.endX) {
                    flyoverObsCount ++;
                    shouldAddRader  = true;
                    obsToCheck = mMapManager.getNextObs(roleXTmp);
                }

                if (shouldAddRader ) {
                    showBonusRewardInfo(flyoverObsCount, BonusInfoType.flyOver, BonusInfoStatus.doing);     // 显示奖励
                }
            }
            else {
                if (flyoverObsCount > 0) {
                    showBonusRewardInfo(flyoverObsCount, BonusInfoType.flyOver, BonusInfoStatus.earned);
                }
                flyoverObsCount = 0;
                obsToCheck = null;

                mainRolePlayerCtrl.hasTouchedCheckStation = false;          // 残留状态的仲裁
                mainRolePlayerCtrl.lastPassedCheckPoint = null;
            }
        }
        else {
            if (flyoverObsCount > 0) {
                showBonusRewardInfo(flyoverObsCount, BonusInfoType.flyOver, BonusInfoStatus.failed);
            }
            flyoverObsCount = 0;
            obsToCheck = null;
        }
    }

    // -------------------------------
    int calculateGoldEarnedForDist() {
        // Truncates a tenth of the distance, e.g. 1234.5 gives 123 and 9.9 gives 0.
        return (int) (mMapManager.curMainRolePosX * 0.1f);      // distToGold
    }

    /// <summary>
    /// Credits bonusGold, which by now includes the distance gold, to the saved total, then opens
    /// the result panel with distance, gold and mode, stops the bike sound and saves player data.
    /// </summary>
    void showGameResultView() {
        mMyInputManager.mJoyStick.setDetectAreaEnable(false);
        int calculateAddGold = bonusGold;
        GameDataManager.Instance.addGold(bonusGold);                        // 结算
        mGameResultView.SetActive(true);
        mGrayBg.SetActive(true);
        mResultViewCtrl.Setup(mMapManager.curMainRolePosX, calculateAddGold, mGameMode);

        mainRolePlayerCtrl.mBikeMovement.stopPlaySound();
        GameDataManager.Instance.savePlayerCustomData();
    }

    void hideGameResultView() {
        mGameResultView.SetActive(false);
        mGrayBg.SetActive(false);
    }

    void showGamePauseView() {
        mGamePauseView.SetActive(true);
        mGrayBg.SetActive(true);
    }

    void hideGamePauseView() {
        mGamePauseView.SetActive(false);
        mGrayBg.SetActive(false);
    }

    /// <summary>
    /// Resets the panel before showing it; isShowReviveView is the flag RoundEnding waits on.
    /// </summary>
    void showReviveView() {
        isShowReviveView = true;
        mReviveView.myInit();
        mReviveView.gameObject.SetActive(true);
        mGrayBg.SetActive(true);
    }

    void hideReviveView() {
        isShowReviveView = false;
        mReviveView.gameObject.SetActive(false);
        mGrayBg.SetActive(false);
    }

    // 游戏中按钮的处理 事件
    public void onRestartBtnClicked() {
        if (!GameDataManager.Instance.onBtnClicked()) {
            return;
        }
        GameDataManager.Instance.mMyAdvManager.showAdForGameEndIfNeeded (ret => {
            restartGame();
        });
    }

    public void onBackToMainSceneBtnClicked() {
        if (!GameDataManager.Instance.onBtnClicked()) {
            return;
        }
        GameDataManager.Instance.mMyAdvManager.showAdForGameEndIfNeeded (ret => {
            backToMainScene();
        });
    }

    /// <summary>
    /// Stops time and sound and opens the pause panel; onContinueBtnClicked undoes both.
    /// </summary>
    public void onPauseBtnClicked() {
        if (!GameDataManager.Instance.onBtnClicked()) {
            return;
        }
        pauseGame ();
        showGamePauseView();
    }

    public void onContinueBtnClicked() {
        if (!GameDataManager.Instance.onBtnClicked()) {
            return;
        }
        resuemeGame();
        hideGamePauseView();
    }

    /// <summary>
    /// Ignored outside the playing state, e.g. during the countdown or the ending.
    /// </summary>
    public void onUseNitroBtnClicked() {
        if (curGameStatus == GameStatus.playing) {
            mainRolePlayerCtrl.mBikeMovement.startThrustingIfPossible();
        }
    }

	/// <summary>
	/// A time scale of 0 stops scaled time, physics steps and scaled-time coroutine waits, while
	/// Update and realtime waits keep running. AudioListener.pause pauses Unity audio globally, on
	/// top of the sound manager's own pause.
	/// </summary>
	public void pauseGame () {
        mMyInputManager.mJoyStick.setDetectAreaEnable(false);
		Time.timeScale = 0; 
        GameDataManager.Instance.mMySoundManager.pause();
		AudioListener.pause = true;
    }

    /// <summary>
    /// Any resume sets the time scale back, to 1 by default, so it also ends a running slow-motion
    /// effect.
    /// </summary>
    public void resuemeGame (float tmpTimeScale = 1.0f) {
        mMyInputManager.mJoyStick.setDetectAreaEnable(true);
        Time.timeScale = tmpTimeScale;
        GameDataManager.Instance.mMySoundManager.resume();
		AudioListener.pause = false;

    }

    public void onResetBtnClicked() {
        mainRolePlayerCtrl.resetPlayerStats(0);
    }

    public void onJumpBtnClicked() {
        mainRolePlayerCtrl.playerJumpFromBike();
    }

    // 测试 BonusInfoType
    public void onShowRewardBtnClicked() {
        // Casts a value from 0 to 4 to BonusInfoType and shows a preview that
        // removeBonusInfoViewWithDelay clears after 3 scaled seconds.
        BonusInfoType tmpType = (BonusInfoType)Random.Range(0, 5);
       
        showBonusRewardPreivew("x1", 10, tmpType, 10);
        StartCoroutine(removeBonusInfoViewWithDelay(tmpType, 3f));
    } 

    public void onTouchSwitchBtnClicked() {
        bool isEnabledTmp = mMyInputManager.getTouchPanelEnabled();
        mMyInputManager.setTouchPanelEnabled(!isEnabledTmp);
    }
    public void onUseKeyboardBtnClicked() {
       // GameDataManager's manager reference points to this object once Start has run, so this
       // flips this manager's own input setting.
       bool curUseKeyboard = GameDataManager.Instance.mMyGameManager.mMyInputManager.useKeyBoard;
       GameDataManager.Instance.mMyGameManager.mMyInputManager.useKeyBoard = !curUseKeyboard;
    }

    /// <summary>
    /// There is no upper bound; adding time back above 20 lets the 20 second hint show again.
    /// </summary>
    public void addGameTime(float addValue) {
        curGameTime += addValue;
    }

    /// <summary>
    /// Clamps at 0 and, in normal mode, shows a hint when the clock crosses 20 or 10 seconds, e.g.
    /// going from 20.01 to 19.99 shows the 20s image. If one step crosses both marks, only the 20s
    /// hint shows.
    /// </summary>
    public void subGameTime(float subValue) {
        float timeBeforeSub = curGameTime;
        curGameTime -= subValue;
        if (curGameTime < 0) {
            curGameTime = 0;
        }

        if (mGameMode == GameMode.normal) {
            float longTime = 20f;
            float shortTime = 10f;
            if (timeBeforeSub >= longTime && curGameTime <= longTime) {
                showTimeHint(false);
            }
            else if (timeBeforeSub >= shortTime && curGameTime <= shortTime) {
                showTimeHint(true);
            }
        }
    }

    /// <summary>
    /// The D format prints the integer with no separators.
    /// </summary>
    public void addBonusGoldCoin(int addValue) {
        bonusGold += addValue;
        theGoldText.text = string.Format("{0:D}", bonusGold);
    }

    /// <summary>
    /// Waits delay in scaled time and plays the hide animation, then waits removeDelay and looks
    /// the key up again before freeing the slot, removing the entry and destroying the view. If an
    /// earlier call for the same key already removed the entry, the second lookup finds nothing and
    /// this call ends quietly.
    /// </summary>
    IEnumerator removeBonusInfoViewWithDelay(BonusInfoType key, float delay = 1, float removeDelay = 0.52f) {
        yield return new WaitForSeconds(delay);
        BonusInfoView tmpView= null;
        if (bonusInfoViewsDict.ContainsKey(key)) {
            tmpView = bonusInfoViewsDict[key];
            tmpView.playHideAnim();
        } 
        yield return new WaitForSeconds(removeDelay);
        tmpView = null;
        if (bonusInfoViewsDict.ContainsKey(key)) {
            tmpView = bonusInfoViewsDict[key];              // 这里需要这么整是因为这个方法是协程，在外面接收不到所需的 key
            bonusInfoViewsPosSlotArray[tmpView.slotIndex] = true;
            bonusInfoViewsDict.Remove(key);

            Destroy(tmpView.gameObject);  
        }           
    }

    // 显示奖励（areadyEarned 会捕获到奖励，这份奖励就会添加到总奖励）
    public void showBonusRewardInfo(float origValue, BonusInfoType type, BonusInfoStatus status) {
        string msg = "";
        int bonusValue = 0;

        if (type == BonusInfoType.timeCost) {
            bonusValue = (int)(origValue * 2);
            msg = GameDataManager.Instance.getTimeStringWithTime2(origValue);
            if (status == BonusInfoStatus.earned) {
                mainRolePlayerCtrl.mBikeMovement.mNitrogen.addPercent(GameDataManager.Instance.mMyGameConfig.nitroAddWhenInAir * origValue);
            }
        }
        else if (type == BonusInfoType.rotateInAir) {
            float rotateAng = origValue;
            int rotateTime360 = (int)(rotateAng / 360);
            int rotateTime180 = (int)((rotateAng - rotateTime360*360)/180);

            int finalRotateTime = rotateTime360 + rotateTime180;
            if (finalRotateTime < 0) {
                finalRotateTime = -finalRotateTime;
            }

            bonusValue = finalRotateTime * 3;
            msg = "x" + finalRotateTime;
            if (status == BonusInfoStatus.earned) {
                mainRolePlayerCtrl.mBikeMovement.mNitrogen.addPercent(GameDataManager.Instance.mMyGameConfig.nitroAddWhenRotate * finalRotateTime);
            }
        }
        else if (type == BonusInfoType.flyOver) {
            // Uses the field rather than origValue; the two match when called from
            // updateFlyOverObstacleBonus.
            bonusValue = flyoverObsCount * 3;
            msg = "x" + flyoverObsCount;
            if (status == BonusInfoStatus.earned) {
                mainRolePlayerCtrl.mBikeMovement.mNitrogen.addPercent(GameDataManager.Instance.mMyGameConfig.nitroAddWhenFlyOver * flyoverObsCount);
            }
        }
        else if (type == BonusInfoType.onOneWheel) {
            bonusValue = (int)(origValue * 2);
            msg = GameDataManager.Instance.getTimeStringWithTime2(origValue);
            if (status == BonusInfoStatus.earned) {
                mainRolePlayerCtrl.mBikeMovement.mNitrogen.addPercent(GameDataManager.Instance.mMyGameConfig.nitroAddWhenInAir * origValue);
            }
        }
        else if (type == BonusInfoType.hitNpc) {
            bonusValue = 3;
            msg = "x1";
        }

        if (type == BonusInfoType.hitNpc) {
            showBonusRewardOnce(msg, bonusValue, type, status, origValue);
        }
        else {
            if (status == BonusInfoStatus.doing) {
                showBonusRewardPreivew(msg, bonusValue, type, origValue);
            }
            else {
                showBonusRewardResult(msg, bonusValue, type, status, origValue);
            }
        }
    }

    /// <summary>
    /// True only while a view of that type exists and is still in the doing state.
    /// </summary>
    public bool isShowingBonusRewardPreviewOfType(BonusInfoType type) {
        bool showing = false;
        if (bonusInfoViewsDict.ContainsKey(type)) {
            if (bonusInfoViewsDict[type].curStatus == BonusInfoStatus.doing) {
                showing = true;
            }
        }
        return showing;
    }

    // 显示预览(new)
    public void showBonusRewardPreivew(string msg, int bonusValue, BonusInfoType type, float origValue = 0) {
        BonusInfoView tmpView = null;
        if (bonusInfoViewsDict.ContainsKey(type)) {
            tmpView = bonusInfoViewsDict[type];
            tmpView.updateBonusInfo(msg, bonusValue, type, BonusInfoStatus.doing, origValue);
        }
        else {
            int curShowingCount = bonusInfoViewsDict.Count;
            Vector3 pos = new Vector3(297,118,0);

            int posSlot = getOneAvailableBonusInfoViewPosSlot();
            if (posSlot < 0) {          // 没有
                return;
            }

            bonusInfoViewsPosSlotArray[posSlot] = false;
            pos.y -= 84 * posSlot;
            GameObject tmpObj = Instantiate(bonusInfoViewPrefab, bonusInfoViewRoot.transform);
            tmpObj.transform.localPosition = pos;
            tmpView = tmpObj.GetComponent<BonusInfoView>();
            tmpView.slotIndex = posSlot;
            tmpView.updateBonusInfo(msg, bonusValue, type, BonusInfoStatus.doing, origValue);
            tmpView.playShowAnim();
            bonusInfoViewsDict.Add(type, tmpView);
        }
    }

    /// <summary>
    /// Acts only on a view that already exists: it shows the final state, schedules removal after 1
    /// second and credits gold only when earned. With no live view of that type, nothing is shown
    /// or credited.
    /// </summary>
    public void showBonusRewardResult(string msg, int bonusValue, BonusInfoType type, BonusInfoStatus status, float origValue = 0) {
        if (bonusInfoViewsDict.ContainsKey(type)) {
            BonusInfoView tmpView = bonusInfoViewsDict[type];
            tmpView.updateBonusInfo(msg, bonusValue, type, status, origValue);
            StartCoroutine(removeBonusInfoViewWithDelay(type));
            if (status == BonusInfoStatus.earned) {
                addBonusGoldCoin(bonusValue);
            }
        }
    }

    /// <summary>
    /// A one-shot popup for a type with no view on screen; if one is still showing, the call does
    /// nothing, gold included. An earned result adds gold and, once the tutorial is done, slows
    /// time to 0.4 for one real second.
    /// </summary>
    public void showBonusRewardOnce(string msg, int bonusValue, BonusInfoType type, BonusInfoStatus status, float origValue = 0) {
        BonusInfoView tmpView = null;
        if(!bonusInfoViewsDict.ContainsKey(type)) {
            int curShowingCount = bonusInfoViewsDict.Count;
            Vector3 pos = new Vector3(297,118,0);

            int posSlot = getOneAvailableBonusInfoViewPosSlot();
            if (posSlot < 0) {
                return;
            }

            bonusInfoViewsPosSlotArray[posSlot] = false;
            pos.y -= 84 * posSlot;
            GameObject tmpObj = Instantiate(bonusInfoViewPrefab, bonusInfoViewRoot.transform);
            tmpObj.transform.localPosition = pos;
            tmpView = tmpObj.GetComponent<BonusInfoView>();
            tmpView.slotIndex = posSlot; 
            tmpView.updateBonusInfo(msg, bonusValue, type, status, origValue);
            tmpView.playShowAnim();
            bonusInfoViewsDict.Add(type, tmpView);

            StartCoroutine(removeBonusInfoViewWithDelay(type));
            if (status == BonusInfoStatus.earned) {
                addBonusGoldCoin(bonusValue);
                if (mMyTutorialManager.allTutorFinished) {
                    showSlowEffectWithDura(1f, 0.4f);
                }
            }
        }
    }

    /// <summary>
    /// Sets the global time scale directly; stopSlowEffect restores 1 after dura real seconds.
    /// </summary>
    public void showSlowEffectWithDura (float dura, float scale = 0.5f) {
		Time.timeScale = scale; 
        StartCoroutine (stopSlowEffect(dura));
    }

    IEnumerator stopSlowEffect(float delay) {
        yield return new WaitForSecondsRealtime(delay);
        // Time scale is left alone once the round is finished or the game is paused, so a paused
        // screen stays paused.
        if (curGameStatus != GameStatus.finished && Time.timeScale > 0) {
            Time.timeScale = 1.0f;
        }
    }
}
