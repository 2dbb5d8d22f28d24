/*
 * Drives the main menu scene. Start paints the sound button from the stored sound status, loads
 * sprites for the selected bike and role, and shows the debug button only when the shared
 * GameDataManager singleton is in debug mode. Button handlers set curGameMode and load GameScene,
 * load GarageScene, open the gold or sign-up panels, or run debug actions on player data and ads.
 * Several handlers first call onBtnClicked and ignore the click when it returns false. Sound
 * changes and debug gold are written back with savePlayerCustomData.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class MainMenu : MonoBehaviour
{

    public GameObject debugBtn;
    public Button soundBtn;

    public Image roleImg;
    public Image bikeImg;

    // 金币面板对象
    public GameObject getGoldView;
    

    public SignUpView GetSignUpRewardView;


    void Start()
    {
        // 初始化声音开关;
        updateSoundBtn();
        //  更新左下角摩托车的图片;
        updateCurRoleAndBikeImg();
        
        // 设置debug按钮的状态;
        debugBtn.SetActive(GameDataManager.Instance.isDebug);
    }


    void OnPreRender()
    {
        print("OnPreRender");
    }

    private IEnumerator showBannerAdWhenReady()
    {
        while (GameDataManager.Instance.mMyAdvManager.preloadFinished == false)
        {
            yield return null;
        }
        GameDataManager.Instance.mMyAdvManager.ShowAdOfType(AdvType.banner, null, null);

    }


    void Update()
    {

    }


    public void onNormalBtnClicked()
    {
        GameDataManager.Instance.curGameMode = GameMode.normal;
        // The two mode buttons differ only in the curGameMode value they store before loading the
        // same GameScene.
        GameDataManager.Instance.mMySoundManager.playSoundEffectOfType(SoundType.startGame, true, false);
        SceneManager.LoadScene("GameScene");
    }

    public void onSandStormBtnClicked()
    {
        GameDataManager.Instance.curGameMode = GameMode.sandStorm;
        GameDataManager.Instance.mMySoundManager.playSoundEffectOfType(SoundType.startGame, true, false);
        SceneManager.LoadScene("GameScene");
    }

    
    public void onHardBtnClicked()
    {
        // Unlike the mode buttons, this stores a difficulty of 2 in PlayerPrefs instead of setting
        // curGameMode, and plays no start sound.
        PlayerPrefs.SetInt("difficulty", 2);
        SceneManager.LoadScene("GameScene");
    }


    public void onGarageBtnClicked()
    {
        
        if (!GameDataManager.Instance.onBtnClicked())
        {
            return;
        }
        
        SceneManager.LoadScene("GarageScene");
    }


    public void onResetDataBtnClicked()
    {

        GameDataManager.Instance.deletePlayerCustomData();

    }


    public void onAddGoldBtnClicked()
    {
        // Debug helper: adds 2000 gold, then saves player data immediately.
        GameDataManager.Instance.addGold(2000);
        GameDataManager.Instance.savePlayerCustomData();
    }



    public void onTestAdvBtnClicked()
    {
        GameDataManager.Instance.mMyAdvManager.ShowAdOfType(AdvType.banner, null, null);
    }



    public void onTestMovBtnClicked()
    {
        playLogoMov();
    }


    public void onUseKeyboardBtnClicked()
    {
        var tmpStatus = GameDataManager.Instance.useKeyboard;
        // Flips the keyboard flag in memory; unlike the sound toggle, this is not followed by
        // savePlayerCustomData.
        GameDataManager.Instance.useKeyboard = !tmpStatus;
    }




    void playLogoMov()
    {

        Handheld.PlayFullScreenMovie(
        "logo.mp4",
        Color.black, FullScreenMovieControlMode.Hidden);

    }


    public void onSoundBtnClicked()
    {
        if (!GameDataManager.Instance.onBtnClicked())
        {
            return;
        }
        
        // The new status is stored first, so updateSoundBtn, which reads getSoundStatus, picks the
        // matching sprite before the data is saved.
        var tmpStatus = !GameDataManager.Instance.getSoundStatus();
        GameDataManager.Instance.setSoundStatus(tmpStatus);
        // 更新按钮;
        updateSoundBtn();
        // 保存;
        GameDataManager.Instance.savePlayerCustomData();
    }


    private void updateSoundBtn()
    {
        var isOn = GameDataManager.Instance.getSoundStatus();
        string path = "pic/UI/MainScene/";
        string picName = "soundOnBtn";
        if (!isOn)
        {
            picName = "soundOffBtn";
        }
        // With the sound off the path becomes pic/UI/MainScene/soundOffBtn; overrideSprite changes
        // what the image shows without replacing its assigned sprite.
        soundBtn.image.overrideSprite = Resources.Load(path + picName, typeof(Sprite)) as Sprite;
    }


    private void updateCurRoleAndBikeImg()
    {
        var tmpBikeId = GameDataManager.Instance.mPlayerCustomData.curUsingBikeId;
        var tmpRoleId = GameDataManager.Instance.mPlayerCustomData.curUsingRoleId;
        
        string path = "pic/UI/GarageScene/";
       
        // Bike and role sprites share one folder and are found by id alone, e.g. a bike id of 3
        // loads pic/UI/GarageScene/3.
        bikeImg.overrideSprite = Resources.Load(path + tmpBikeId, typeof(Sprite)) as Sprite;
        roleImg.overrideSprite = Resources.Load(path + tmpRoleId, typeof(Sprite)) as Sprite;

        // Sprites differ in size, so each image is resized to its new sprite's pixel dimensions.
        bikeImg.SetNativeSize();
        roleImg.SetNativeSize();
    }


    public void onGetGoldBtnClicked()
    {
        if (!GameDataManager.Instance.onBtnClicked())
        {
            return;
        }

        
        // The gold panel is optional; with none assigned, the click passes onBtnClicked and does
        // nothing else.
        if (getGoldView != null)
        {
            this.getGoldView.SetActive(true);
        }
    }

    public void onGetSignUpRewardBtnClicked()
    {
        if (!GameDataManager.Instance.onBtnClicked())
        {
            return;
        }
        
        // The panel is activated before startUpdateView because Unity cannot start a coroutine on
        // an inactive object.
        GetSignUpRewardView.gameObject.SetActive(true);
        GetSignUpRewardView.startUpdateView();
    }

    void OnDestroy()
    {

    }

    
}
