// Builds MainScene and GarageScene: the objects, components and references their scene files hold.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MenuScenes
{
    /// <summary>
    /// Caches the item button prefab shared by both garage item views. ItemView builds it on its
    /// first call and reuses it afterwards.
    /// </summary>
    private static GameObject itemPrefab;

    /// <summary>
    /// Every manager component sits on one GameDataManager object, and the AudioSource is added
    /// before the sound manager. The manager's fields are filled directly, so the scene holds ready
    /// references instead of finding them at run time.
    /// </summary>
    public static void BuildMainScene()
    {
        var gdmObj = Kit.Obj("GameDataManager");
        var gdm = Kit.Add<GameDataManager>(gdmObj);
        gdm.mMyGameConfig = Kit.Add<MyGameConfig>(gdmObj);
        Kit.Add<AudioSource>(gdmObj);
        gdm.mMySoundManager = Kit.Add<MySoundManager>(gdmObj);
        gdm.mMyAdvManager = Kit.Add<MyAdvManager>(gdmObj);
        gdm.mNetWorkTime = Kit.Add<NetWorkTime>(gdmObj);
        gdm.mNetWorkTime.timeServerUrl = World.TimeServerUrl;
        // The console is a child of the GameDataManager object and its text sits under a
        // ConsoleView child. The console's own handler is wired to the toggle button.
        var console = gdm.mGameConsole = Kit.Add<GameConsole>(Kit.Obj("GameConsole", gdmObj.transform));
        console.consoleView = Kit.Obj("ConsoleView", console.transform);
        console.mText = Kit.Txt("ConsoleText", console.consoleView.transform);
        Kit.Btn("ConsoleBtn", console.transform, console.onConsoleBtnClicked);

        var cam = Kit.Obj("MainCamera");
        cam.tag = "MainCamera";
        Kit.Add<Camera>(cam);
        // PlayMovie sits on the camera object. Its black background is assigned at the end of this
        // method, once the menu objects exist.
        var movie = Kit.Add<PlayMovie>(cam);

        var menu = Kit.Add<MainMenu>(Kit.Obj("MainMenu"));
        var c = menu.transform;
        Kit.Btn("NormalBtn", c, menu.onNormalBtnClicked);
        Kit.Btn("SandStormBtn", c, menu.onSandStormBtnClicked);
        Kit.Btn("HardBtn", c, menu.onHardBtnClicked);
        Kit.Btn("GarageBtn", c, menu.onGarageBtnClicked);
        menu.soundBtn = Kit.Btn("SoundBtn", c, menu.onSoundBtnClicked);
        Kit.Btn("GetGoldBtn", c, menu.onGetGoldBtnClicked);
        Kit.Btn("SignUpBtn", c, menu.onGetSignUpRewardBtnClicked);
        menu.bikeImg = Kit.Img("BikeImg", c);
        menu.roleImg = Kit.Img("RoleImg", c);

        // The debug button is made without a listener because MyDebugView has to be added to that
        // same object first. Its handler is attached next, and the debug view is built as a child
        // of the button and starts hidden.
        var debugBtn = Kit.Btn("DebugBtn", c, null);
        var debug = Kit.Add<MyDebugView>(debugBtn.gameObject);
        debugBtn.onClick.AddListener(debug.onDebugBtnClicked);
        menu.debugBtn = debugBtn.gameObject;
        var d = (debug.debugView = Kit.Obj("DebugView", debugBtn.transform)).transform;
        Kit.Btn("AddGoldBtn", d, menu.onAddGoldBtnClicked);
        Kit.Btn("ResetDataBtn", d, menu.onResetDataBtnClicked);
        Kit.Btn("TestAdvBtn", d, menu.onTestAdvBtnClicked);
        Kit.Btn("TestMovBtn", d, menu.onTestMovBtnClicked);
        Kit.Btn("UseKeyboardBtn", d, menu.onUseKeyboardBtnClicked);
        debug.debugView.SetActive(false);

        // The main menu gets one GetGoldView. Its gold info is built with buyBtn false, so unlike
        // the garage there is no BuyGoldBtn here.
        var getGold = GoldView(c);
        menu.getGoldView = getGold.gameObject;
        GoldInfo(c, getGold, false);
        menu.GetSignUpRewardView = SignUp(c);
        movie.blackBgObj = Kit.Img("BlackBg", c).gameObject;
    }

    /// <summary>
    /// The bike and role item views are built with the same helper. The role view starts inactive,
    /// so the bike view is the one shown at first, and SwitchTab holds both so it can toggle them.
    /// </summary>
    public static void BuildGarageScene()
    {
        var scene = Kit.Add<GarageSceneMgr>(Kit.Obj("Garage"));
        var c = scene.transform;
        Kit.Btn("BackBtn", c, scene.backToMainScene);
        var bikeMgr = ItemView("BikeView", "Bike", c);
        // The board and its manager each reference the other, so both fields are set once both
        // exist.
        var board = Kit.Add<BikeInfoBoard>(Kit.Obj("BikeInfoBoard", bikeMgr.transform));
        board.mGarageMgr = bikeMgr;
        bikeMgr.mBikeInfoBoard = board;
        board.bikeNameText = Kit.Txt("BikeNameText", board.transform);
        board.speedInfoView = Prop("Speed", board.transform);
        board.accInfoView = Prop("Acc", board.transform);
        board.maneuInfoView = Prop("Maneu", board.transform);
        board.heatCapInfoView = Prop("HeatCap", board.transform);

        var roleMgr = ItemView("RoleView", "Role", c);
        var roleBoard = Kit.Add<RoleInfoBoard>(Kit.Obj("RoleInfoBoard", roleMgr.transform));
        roleBoard.mGarageMgr = roleMgr;
        roleMgr.mRoleInfoBoard = roleBoard;
        roleBoard.nameText = Kit.Txt("RoleNameText", roleBoard.transform);
        roleBoard.introText = Kit.Txt("RoleIntroText", roleBoard.transform);
        roleMgr.gameObject.SetActive(false);

        var tab = Kit.Add<SwitchTab>(Kit.Obj("SwitchTab", c));
        tab.mImage = Kit.Add<Image>(tab.gameObject);
        tab.chooseBikeView = bikeMgr.gameObject;
        tab.chooseRoleView = roleMgr.gameObject;
        // The lambdas capture tab and pass a fixed index: 0 for the bike tab and 1 for the role
        // tab.
        tab.tabIcon0 = Kit.Btn("BikeTab", tab.transform, () => tab.onTabClicked(0)).image;
        tab.tabIcon1 = Kit.Btn("RoleTab", tab.transform, () => tab.onTabClicked(1)).image;

        var getGold = scene.mGetGoldView = GoldView(c);
        var goldInfo = GoldInfo(c, getGold, true);
        var msg = Kit.Add<MsgInfoView>(Kit.Obj("MsgInfoView", c));
        msg.titleText = Kit.Txt("MsgTitle", msg.transform);
        msg.msgText = Kit.Txt("MsgText", msg.transform);
        Kit.Btn("MsgOkBtn", msg.transform, msg.onOkBtnClicked);
        msg.gameObject.SetActive(false);
        var confirm = Kit.Add<PrompConfirmView>(Kit.Obj("ConfirmView", c));
        confirm.titleText = Kit.Txt("ConfirmTitle", confirm.transform);
        confirm.costText = Kit.Txt("CostText", confirm.transform);
        Kit.Btn("OkBtn", confirm.transform, confirm.onOkBtnClicked);
        Kit.Btn("CancelBtn", confirm.transform, confirm.onCancelBtnClicked);
        confirm.gameObject.SetActive(false);
        // Both item managers share the same gold, message and confirm views, so one instance of
        // each is built and wired to both managers.
        foreach (var mgr in new[] { bikeMgr, roleMgr })
        {
            mgr.mGetGoldView = getGold;
            mgr.mGoldInfoView = goldInfo;
            mgr.mMsgInfoView = msg;
            mgr.mPrompConfirmView = confirm;
        }
    }

    /// <summary>
    /// Builds a GarageMgr with three parts: a paged scroll view of six pages, a choose panel of six
    /// items whose pictures use the type as their prefix, and a use button with three text children
    /// for the Use, Buy and Equipped states.
    /// </summary>
    private static GarageMgr ItemView(string name, string type, Transform parent)
    {
        var mgr = Kit.Add<GarageMgr>(Kit.Obj(name, parent));
        mgr.itemType = type;
        var t = mgr.transform;
        var pages = mgr.mScrollPageTool = Kit.Add<ScrollPageTool>(Kit.Obj("PageView", t));
        pages.content = Kit.Add<RectTransform>(Kit.Obj("Pages", pages.transform));
        // The pages run from Page1 to Page6, the same count as itemNum below.
        for (int i = 1; i <= 6; i++)
        {
            Kit.Obj("Page" + i, pages.content);
        }
        var panel = mgr.mChooseItemPanel = Kit.Add<ChooseItemPanel>(Kit.Obj("ChoosePanel", t));
        panel.itemType = type;
        panel.itemNum = 6;
        panel.itemPicPrefix = type;
        // The prefab is made on the first call, for the bike view, and the role view's call reuses
        // that same prefab.
        panel.itemPrefab = itemPrefab != null ? itemPrefab : (itemPrefab = ItemPrefab());
        // The button is created without a listener. UseItemBtn is added to the button's object,
        // and then the click is routed to UseItemBtn.
        var use = mgr.mUseItemBtn = Kit.Add<UseItemBtn>(Kit.Btn("UseItemBtn", t, null).gameObject);
        use.GetComponent<Button>().onClick.AddListener(use.onUseBtnClicked);
        use.useImg = Kit.Txt("UseText", use.transform, "Use").gameObject;
        use.buyImg = Kit.Txt("BuyText", use.transform, "Buy").gameObject;
        use.equippedImg = Kit.Txt("EquippedText", use.transform, "Equipped").gameObject;
        return mgr;
    }

    /// <summary>
    /// The root carries both ChooseItemBtn and ChooseItemTouch. ChooseItemTouch looks up
    /// ChooseItemBtn with GetComponent on its own object, so the two must stay together on the
    /// root.
    /// </summary>
    private static GameObject ItemPrefab()
    {
        var root = EngineHost.CreatePrefab("ItemBtn");
        var btnTrans = Kit.Obj("BtnTrans", root.transform).transform;
        var icon = Kit.Img("Icon", btnTrans);
        var light = Kit.Img("Light", btnTrans).gameObject;
        var price = Kit.Txt("PriceText", Kit.Obj("Price", btnTrans).transform);
        var btn = Kit.Add<ChooseItemBtn>(root);
        btn.theBtnTrans = btnTrans;
        btn.iconImg = icon;
        btn.lightImg = light;
        btn.priceText = price;
        Kit.Add<ChooseItemTouch>(root);
        return root;
    }

    /// <summary>
    /// Names are built from the argument. For example, "Speed" gives a SpeedInfo object with a
    /// SpeedUpgradeBtn.
    /// </summary>
    private static PropInfoView Prop(string name, Transform parent)
    {
        var view = Kit.Add<PropInfoView>(Kit.Obj(name + "Info", parent));
        view.propProgBar = Kit.Img("Bar", view.transform);
        view.propProgPreviewBar = Kit.Img("PreviewBar", view.transform);
        view.upgradeBtn = Kit.Btn(name + "UpgradeBtn", view.transform, view.onUpgradeBtnClicked);
        return view;
    }

    /// <summary>
    /// The view is built inactive and returned to the caller, which passes it to the gold info and,
    /// in the garage, to the item managers.
    /// </summary>
    private static GetGoldView GoldView(Transform parent)
    {
        var view = Kit.Add<GetGoldView>(Kit.Obj("GetGoldView", parent));
        var t = view.transform;
        view.mFreeGoldTimeText = Kit.Txt("FreeGoldTimeText", t);
        view.mFreeGoldValueText = Kit.Txt("FreeGoldValueText", t);
        view.mGetFreeGoldBtn = Kit.Btn("FreeGoldBtn", t, view.onGetFreeGoldBtnClicked);
        view.mGoldByAdValueText = Kit.Txt("GoldByAdValueText", t);
        view.mGetGoldByAdBtn = Kit.Btn("GoldByAdBtn", t, view.onGetGoldByAdBtnClicked);
        Kit.Btn("CloseBtn", t, view.onCloseBtnClicked);
        view.gameObject.SetActive(false);
        return view;
    }

    /// <summary>
    /// autoReadDataWhenInit is always set on. buyBtn adds a BuyGoldBtn only when true, which is the
    /// garage case.
    /// </summary>
    private static GoldInfoView GoldInfo(Transform parent, GetGoldView getGold, bool buyBtn)
    {
        var info = Kit.Add<GoldInfoView>(Kit.Obj("GoldInfo", parent));
        info.goldAmountText = Kit.Txt("GoldText", info.transform);
        info.autoReadDataWhenInit = true;
        info.getGoldView = getGold.gameObject;
        if (buyBtn)
        {
            Kit.Btn("BuyGoldBtn", info.transform, info.onBuyBtnClicked);
        }
        return info;
    }

    /// <summary>
    /// Builds seven day entries, Day1 to Day7. Each has a check image and a day text, plus six role
    /// images, a gold image, a bike image and a value text under its Content child.
    /// </summary>
    private static SignUpView SignUp(Transform parent)
    {
        var view = Kit.Add<SignUpView>(Kit.Obj("SignUpView", parent));
        var t = view.transform;
        view.mSignUpRewardViews = new SignUpRewardView[7];
        for (int i = 0; i < 7; i++)
        {
            var day = view.mSignUpRewardViews[i] = Kit.Add<SignUpRewardView>(Kit.Obj("Day" + (i + 1), t));
            day.checkImg = Kit.Img("CheckImg", day.transform);
            day.dayText = Kit.Txt("DayText", day.transform);
            var content = (day.theContent = Kit.Obj("Content", day.transform)).transform;
            day.roleImages = new Image[6];
            for (int r = 0; r < 6; r++)
            {
                day.roleImages[r] = Kit.Img("RoleImg" + (r + 1), content);
            }
            day.goldImg = Kit.Img("GoldImg", content);
            day.bikeImg = Kit.Img("BikeImg", content);
            day.rewardValueText = Kit.Txt("ValueText", content);
            // Iterating a Transform visits only its direct children. So the nine reward slots
            // under Content start inactive, while the check image and day text stay visible.
            foreach (Transform child in content)
            {
                child.gameObject.SetActive(false);
            }
        }
        view.getRewardBtn = Kit.Btn("GetRewardBtn", t, view.onGetRewardBtnClicked);
        view.getTripleRewardBtn = Kit.Btn("TripleRewardBtn", t, view.onGetTripleRewardBtnClicked);
        Kit.Btn("CloseBtn", t, view.onCloseBtnClicked);
        view.gameObject.SetActive(false);
        return view;
    }
}

/// <summary>
/// On Start, renames its object to the sibling ChooseItemBtn's itemId, so each instance made from
/// the shared prefab carries its item's name instead of ItemBtn. Pointer down and up are passed to
/// that ChooseItemBtn.
/// </summary>
public class ChooseItemTouch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    void Start()
    {
        name = GetComponent<ChooseItemBtn>().itemId;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GetComponent<ChooseItemBtn>().onBtnTouchDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        GetComponent<ChooseItemBtn>().onBtnTouchUp();
    }
}
