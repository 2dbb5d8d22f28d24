/*
 * Forwards collision events from a bike's display collider to its BikeMovement, so obstacles and
 * pickups only need this one component. Pickup handlers apply their effect only for the main role
 * and return whether they did, leaving other bikes untouched.
 */
using UnityEngine;

public class DisplayObjCollisionCheck : MonoBehaviour
{
    public BikeMovement mBikeMovement;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// ClashOnCollide and DetectArea compare this value against the other object's TrackMove track.
    /// </summary>
    public int getCurTrack()
    {
        return mBikeMovement.getCurTrack();
    }

    public void onCollideWithSlipObj()
    {
        mBikeMovement.onWheelSlip();
    }

    public void onCollideWithClashObj(bool isBike)
    {
        mBikeMovement.onWheelClash(isBike);
    }

    /// <summary>
    /// Adds the coin value to the game's bonus total plus a fixed nitro amount from the config;
    /// tmpValue does not affect the nitro.
    /// </summary>
    public bool onCollideWithGoldCoin(int tmpValue)
    {
        if (mBikeMovement.mPlayerCtrl.isMainRole)
        {
            mBikeMovement.mPlayerCtrl.mMyGameManager.addBonusGoldCoin(tmpValue);
            mBikeMovement.mNitrogen.addPercent(GameDataManager.Instance.mMyGameConfig.nitroAddWhenGetGoldCoin);
            return true;
        }
        return false;
    }

    public bool onCollideWithTimeClock(int tmpValue)
    {
        // Time pickups also require the game to be in the playing state, so none are consumed once
        // it ends.
        if (mBikeMovement.mPlayerCtrl.isMainRole && GameDataManager.Instance.mMyGameManager.curGameStatus == GameStatus.playing)
        {
            mBikeMovement.mPlayerCtrl.mMyGameManager.addGameTime(tmpValue);
            return true;
        }
        return false;
    }

    /// <summary>
    /// tmpValue is ignored here; the nitro amount comes from the config.
    /// </summary>
    public bool onCollideWithNitroPack(int tmpValue)
    {
        if (mBikeMovement.mPlayerCtrl.isMainRole)
        {
            mBikeMovement.mNitrogen.addPercent(GameDataManager.Instance.mMyGameConfig.nitroAddWhenGetNitroPack);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Slowdowns are keyed by objName, so a later onExitSlowObj with the same name ends the
    /// matching one.
    /// </summary>
    public void onCollideWithSlowObj(string objName, float slowPercent)
    {
        mBikeMovement.onSlowBegin(objName, slowPercent);
    }

    public void onExitSlowObj(string objName)
    {
        mBikeMovement.onSlowEnd(objName);
    }

    public void onStayOnSlowObj(string objName, float slowPercent)
    {
    }
}
