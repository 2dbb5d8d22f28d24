/*
 * Builds and drives one racer. Setup loads the role and bike prefabs under this object, wires
 * BikeMovement, RoleCtrl and PlayerAIControl together, and puts the rider on the bike. Each frame,
 * the main role reads input from the game manager's input manager, and that input goes first to
 * track changes, then to either bike movement or on-foot running. FixedUpdate counts down an
 * invincibility window after a reset and a short delay before a riderless bike falls over, and the
 * collision callbacks check both. The remaining methods relay gauge percentages, refill resources
 * at checkpoints and forward bonus messages.
 */
using UnityEngine;
using System.Collections.Generic;


public class PlayerControl : MonoBehaviour
{

    /// <summary>
    /// This static counter is shared by every instance, so Setup hands out the ids player0, player1
    /// and so on, in call order.
    /// </summary>
    private static int autoPlayerId = 0;
    /// <summary>
    /// Set when an input-driven track change starts; for the main role it clears only after lane
    /// input returns to the dead zone.
    /// </summary>
    private bool isChangingTrack = false;

    [HideInInspector]
    public MyGameManager mMyGameManager;

    [HideInInspector]
    public string mPlayerId;

    [HideInInspector]
    public bool isMainRole = false;

    [HideInInspector]
    public int startTrack = 1;
    [HideInInspector]
    public bool hasTouchedCheckStation;
    [HideInInspector]
    public CheckPoint lastPassedCheckPoint;


    [HideInInspector]
    public RoleCtrl mRoleCtrl;
    [HideInInspector]
    public BikeMovement mBikeMovement;

    [SerializeField]
    public GameObject maskObj;
    private PlayerAIControl mPlayerAIControl;
    [HideInInspector]
    public BikeDisplay mBikeDisplay;
    private PlayerCollisionCheck mPlayerCollisionCheck;

    private float mMoveInputValue = 0;
    private float mTurnInputValue = 0;
    private float raceLayerInput = 0;

    private int startLayerOfGround;
    private int startLayerOfRole;

    /// <summary>
    /// Seconds of invincibility after a main-role reset; FixedUpdate counts
    /// resetPlayerInvincibleCounter down from this value.
    /// </summary>
    private float resetPlayerInvincibleTime = 1;
    private float resetPlayerInvincibleCounter = 0;
    private float bikeFallDownDelayCounter = 0;
    /// <summary>
    /// Seconds after the rider crashes off during which onBikeCollideGround will not put the bike
    /// into its fall-down state.
    /// </summary>
    private float bikeFallDownDelayTime = 0.1f;


	void Start()
	{

	}

    /// <summary>
    /// Order matters here: the prefabs must be instantiated as children before
    /// GetComponentInChildren can find BikeMovement, BikeDisplay and RoleCtrl. Each mPlayerCtrl
    /// back-reference is also set before that component's own Setup runs.
    /// </summary>
    public void Setup(int startTrack, string rolePrefabName, string bikePrefabName, bool canBeControlled = true)
    {
        mPlayerId = "player" + autoPlayerId;
        autoPlayerId++;

        //把相关角色和车辆的预制实例化出来
        GameObject rolePrefab = Resources.Load<GameObject>("prefabs/roles/" + rolePrefabName);
        // If a prefab fails to load, nothing is instantiated, and the component lookups below find
        // nothing for it.
        if (rolePrefab)
        {
            GameObject tmpRoleObj = GameObject.Instantiate(rolePrefab);
            tmpRoleObj.transform.parent = gameObject.transform;
            tmpRoleObj.transform.localPosition = Vector3.zero;
        }

        GameObject bikePrefab = Resources.Load<GameObject>("prefabs/bikes/" + bikePrefabName);
        if (bikePrefab)
        {
            GameObject tmpBikeObj = GameObject.Instantiate(bikePrefab);
            tmpBikeObj.transform.parent = gameObject.transform;
            tmpBikeObj.transform.localPosition = Vector3.zero;
        }


        mBikeMovement = GetComponentInChildren<BikeMovement>();
        mBikeMovement.mPlayerCtrl = this;
        this.setEnableControl(canBeControlled);
  
        mBikeMovement.Setup(bikePrefabName);

        mBikeDisplay = GetComponentInChildren<BikeDisplay>();
        // The collision checker is searched only under the bike's object, not under the whole
        // player.
        mPlayerCollisionCheck = mBikeMovement.GetComponentInChildren<PlayerCollisionCheck>();
 
        
		mRoleCtrl = GetComponentInChildren<RoleCtrl>();
        mRoleCtrl.mPlayerCtrl = this;
        mRoleCtrl.Setup();
        // The role's offset and rotation relative to the bike at spawn are passed to RoleCtrl as
        // its reference pose on the bike.
        Vector3 tmpDeltaPos = mRoleCtrl.transform.localPosition - mBikeMovement.transform.localPosition;
        Quaternion tmpDeltaRotation = mRoleCtrl.transform.localRotation;
        mRoleCtrl.setInitRelativeTransform(tmpDeltaPos,tmpDeltaRotation);


        startLayerOfGround = LayerMask.NameToLayer("groundLogic1");
        startLayerOfRole = LayerMask.NameToLayer("role1");


		mRoleCtrl.setCurTrack(startTrack);
        mBikeMovement.setCurTrack(startTrack);


        mPlayerAIControl = gameObject.GetComponent<PlayerAIControl>();
        this.mPlayerAIControl.Setup();


		//角色在车上时，设置角色与车辆之间的关节
		mRoleCtrl.setRagdollActive (true);
		mRoleCtrl.setJointWithBike ();
		mRoleCtrl.showRide ();
        
        mBikeMovement.setBikeCompWithThrustStatus();
        mBikeMovement.setBikeSoundWithMoveStatus();

    }


    /// <summary>
    /// For each other player, this rider's ragdoll ignores that player's seat collider, and that
    /// player's ragdoll ignores this bike's seat. The null checks test only the other player's
    /// colliders.
    /// </summary>
    public void setCollisionCheckWithOtherPlayers()
    {
        List<PlayerControl> tmpList = mMyGameManager.getOtherPlayersList(this);
        for (int i = 0; i < tmpList.Count; i++)
        {
            PlayerControl tmpPlayerCtrl = tmpList[i];
            if (tmpPlayerCtrl.mBikeMovement.seatCollider)
            {
                Physics2D.IgnoreCollision(mRoleCtrl.mRagDollCtrl.ragdollBodyCollider, tmpPlayerCtrl.mBikeMovement.seatCollider);
            }
            if (tmpPlayerCtrl.mRoleCtrl.mRagDollCtrl.ragdollBodyCollider)
            {
                Physics2D.IgnoreCollision(tmpPlayerCtrl.mRoleCtrl.mRagDollCtrl.ragdollBodyCollider, mBikeMovement.seatCollider);
            }

        }
    }


    public Transform getRoleTranform()
    {
        return mRoleCtrl.gameObject.transform;
    }



    /// <summary>
    /// Setup must have run before the first Update, because this method uses mRoleCtrl and
    /// mBikeMovement without checks.
    /// </summary>
    private void Update()
    {

        // Only the main role reads input here; for other players these private fields are never
        // set and stay at 0.
        if (isMainRole)
        {
            mTurnInputValue = mMyGameManager.mMyInputManager.horizInput;
            mMoveInputValue = mMyGameManager.mMyInputManager.horizInput2;
            raceLayerInput = mMyGameManager.mMyInputManager.verticalInput;

            // Outside the playing state, move input is forced to -1 and turn and lane input to 0,
            // whatever the player presses.
            if (GameDataManager.Instance.mMyGameManager.curGameStatus != GameStatus.playing)
            {
                mTurnInputValue = 0;
                raceLayerInput = 0;
                mMoveInputValue = -1;
            }
        }




        // Inputs within ±0.001 count as neutral.
        float tmpDeadZone = 0.001f;


        //-----按照输入指令切换赛道
        if (!isChangingTrack)
        {
            if (raceLayerInput < -tmpDeadZone)
            {
                isChangingTrack = changeTrackIfPossible(false);
            }
            else if (raceLayerInput > tmpDeadZone)
            {
                isChangingTrack = changeTrackIfPossible(true);
            }
            else
            {
                stopChangeTrack();
            }
        }
        else
        {
            if (isMainRole)
            {
                if (Mathf.Abs(raceLayerInput) < tmpDeadZone)
                {
                    isChangingTrack = false;
                    stopChangeTrack();
                }
            }
        }


        //-----根据角色是在车上或者车下，分别处理加速或者左右移动
        if (mRoleCtrl.isOnBike)
        {
            mBikeMovement.setMoveCtrlData(mMoveInputValue, mTurnInputValue);
        }
        else
        {
            // Off the bike, steering only makes the role run while it is standing; zero input
            // makes it stand unless it is in the middle of a track change.
            if (mRoleCtrl.isStand)
            {
                if (mTurnInputValue > 0)
                {
                    mRoleCtrl.runRight();
                }
                else if (mTurnInputValue < 0)
                {
                    mRoleCtrl.runLeft();
                }
                else
                {
                    if (!mRoleCtrl.getIsChangingTrack())
                    {
                        mRoleCtrl.stand();
                    }
                }
            }
        }



    }

	void FixedUpdate()
	{
        // Both counters only decrease while positive, so they stop at or slightly below zero,
        // which reads as expired.
        if (resetPlayerInvincibleCounter > 0)
        {
            resetPlayerInvincibleCounter -= Time.fixedDeltaTime;
        }

        if (bikeFallDownDelayCounter > 0)
        {
            bikeFallDownDelayCounter -= Time.fixedDeltaTime;
        }

    }



    public void stopChangeTrack()
    {
        mRoleCtrl.stopChangeTrack();
        mBikeMovement.stopChangeTrack();
    }


    /// <summary>
    /// Refuses when the bike is airborne or not controllable, or when a dismounted role is not
    /// standing. The result comes from the role's move, but a ridden bike is moved as well, even if
    /// the role's move returned false.
    /// </summary>
    public bool changeTrackIfPossible(bool isUp)
    {
        bool ret = false;

        if (mRoleCtrl.isOnBike)
        {
            if (!mBikeMovement.getIsOnGround() || !mBikeMovement.canBeControlled)
            {
                return ret;
            }
        }
        else
        {
            if (!mRoleCtrl.isStand)
            {
                return ret;
            }
        }

        if (!isUp) //向下切换赛道
        {
            ret = mRoleCtrl.moveTrackDown();
            if (mRoleCtrl.isOnBike)
            {
                mBikeMovement.moveTrackDown();
            }
        }
        else
        {
            ret = mRoleCtrl.moveTrackUp();
            if (mRoleCtrl.isOnBike)
            {
                mBikeMovement.moveTrackUp();
            }
        }

        return ret;
    }


    public void resetPlayerStatsOnNearestFlatGround()
    {
        // Finds the nearest flat ground to the right of the bike and resets by the horizontal
        // distance to it.
        float tmpNextGroundX = mMyGameManager.mMapManager.getNearestPlatGroundPosXOnTheRight(mBikeMovement.transform.position.x, true);
        float tmpDeltaX = tmpNextGroundX - mBikeMovement.transform.position.x;
        this.resetPlayerStats(tmpDeltaX);
    }
 

    /// <summary>
    /// With deltaX 0 the player resets in place; a main-role reset also starts the invincibility
    /// window.
    /// </summary>
    public void resetPlayerStats(float deltaX = 0)
    {
        if (isMainRole)
        {
            resetPlayerInvincibleCounter = this.resetPlayerInvincibleTime;
        }
        mBikeMovement.isNormalState = true;
        mBikeMovement.hasDriver = true;
        mBikeMovement.resetTransform(deltaX);
        // Pushes the moved transforms into the physics engine before the rider is reattached to
        // the bike's new pose.
        Physics.SyncTransforms();
        mRoleCtrl.getOnBike(mBikeMovement.mRoleCenter.transform, mBikeMovement.mTrackMove.curDeltaPos);
        // Control returns 0.5 s later, not immediately.
        mBikeMovement.setEnableControlWithDelay(true, 0.5f);
        mBikeMovement.setColliderForStatus(bikeColliderStatus.normal);
        mBikeDisplay.showNormalAnim();
        if (isMainRole)
        {
            mMyGameManager.getPassedCheckStationRewardIfNeeded();
        }
    }


    public bool isInvincible()
    {
        return resetPlayerInvincibleCounter > 0;
    }



    /// <summary>
    /// Ground contact while riding unseats the rider only outside the invincibility window, and it
    /// starts the fall-down delay.
    /// </summary>
    public void onPlayerCollideWithGroundWhenOnBike()
    {
        if (resetPlayerInvincibleCounter <= 0)
        {
            mRoleCtrl.dropFromBike();
            mBikeMovement.hasDriver = false;
            mBikeMovement.setEnableControl(false);
            bikeFallDownDelayCounter = bikeFallDownDelayTime;

            mBikeMovement.playSoundEffectOfType(SoundType.bikeHitBike);
        }
        else
        {
            print("error,onPlayerCollideWithGroundWhenOnBike");
        }
    }


    /// <summary>
    /// Example: after a crash sets the delay to 0.1 s, ground contacts in that 0.1 s are ignored,
    /// and a later contact makes the riderless bike fall. A ridden bike that is slipping and hits
    /// an obstacle triggers onWheelClash(false) instead.
    /// </summary>
    public void onBikeCollideGround(bool isObs)
    {
        if (!mBikeMovement.hasDriver && mBikeMovement.isNormalState) //车辆road上没有角色,正在正常状态
        {
            if (bikeFallDownDelayCounter <= 0)
            {
                mBikeMovement.isNormalState = false;
                mBikeMovement.setColliderForStatus(bikeColliderStatus.fallDown);
                mBikeDisplay.showFallDownAnim();
            }
        }
        else if (isObs && mBikeMovement.hasDriver && mBikeMovement.isNormalState && mBikeMovement.isSlipping)
        {
            mBikeMovement.onWheelClash(false);
        }

    }



    /// <summary>
    /// Unlike a crash, jumping off does not start bikeFallDownDelayCounter, so the bike may enter
    /// fall-down on its next ground contact.
    /// </summary>
    public void playerJumpFromBike()
    {
        mRoleCtrl.jumpFromBike();
        mBikeMovement.hasDriver = false;
        mBikeMovement.setEnableControl(false);
    }

    /// <summary>
    /// Moves the body, both wheels and the rider by the same offset and gives all four the same
    /// velocity, so the rig keeps its shape.
    /// </summary>
    public void setPlayerPosAndSpeed(Vector2 tmpPos, Vector2 tmpSpeed)
    {
        Vector2 tmpCurPos = mBikeMovement.mRigidBody.position;
        Vector2 tmpMove = tmpPos - tmpCurPos;
        setRigidBodyDeltaPosAndSpeed(mBikeMovement.mRigidBody, tmpMove, tmpSpeed);
        setRigidBodyDeltaPosAndSpeed(mBikeMovement.mLeftWheelRigidBody, tmpMove, tmpSpeed);
        setRigidBodyDeltaPosAndSpeed(mBikeMovement.mRightWheelRigidBody, tmpMove, tmpSpeed);
        setRigidBodyDeltaPosAndSpeed(mRoleCtrl.mRigidbody2D, tmpMove, tmpSpeed);

    }



    public void playerThrustTest()
    {
        // Pauses the editor, then lifts the player 1 unit and launches it at 80 units per second
        // along x.
        GameDataManager.Instance.pauseTheUnityEditor();

        Vector2 curPos = mBikeMovement.mRigidBody.position;
        Vector2 tmpPos = new Vector2(curPos.x, curPos.y);
        tmpPos.y += 1.0f;
        Vector2 tmpSpeed = new Vector2(80, 0);
        this.setPlayerPosAndSpeed(tmpPos, tmpSpeed);
        
    }



    /// <summary>
    /// Adds to the position rather than setting it, which is why callers pass an offset.
    /// </summary>
    private void setRigidBodyDeltaPosAndSpeed(Rigidbody2D tmpRB, Vector2 tmpDeltaPos, Vector2 tmpSpeed)
    {
        tmpRB.position += tmpDeltaPos;
        tmpRB.velocity = tmpSpeed;
    }

    public void onPlayerStandUp()
    {

    }


    /// <summary>
    /// Oil is the bike's Energy and stamina is the role's Energy; both return 0–1.
    /// </summary>
    public float getOilPercent()
    {
        return mBikeMovement.mEnergy.getCurEnergyPercent();
    }

    public float getStaminaPercent()
    {
        return mRoleCtrl.mEnergy.getCurEnergyPercent();
    }


    public float getHeatPercent()
    {
        return mBikeMovement.mHeat.getCurHeatPercent();
    }

    public float getNitroPercent()
    {
        return mBikeMovement.mNitrogen.getCurPercent();
    }

    public float getNitroPercentForDisplay()
    {
        return mBikeMovement.mNitrogen.getCurPercentForDisplay();
    }
 


    public void setEnableControl(bool isEnable)
    {
        mBikeMovement.setEnableControl(isEnable);
    }


    public void onReachCheckPoint()
    {
        // Refills 20% of each energy maximum, adds the configured nitro percent and, for the main
        // role during play, adds 20 to the game time.
        mBikeMovement.mEnergy.addEnergyByPercent(0.2f);
        mBikeMovement.mNitrogen.addPercent(GameDataManager.Instance.mMyGameConfig.nitroAddWhenCrossCheckStation);
        mRoleCtrl.mEnergy.addEnergyByPercent(0.2f);


        if (isMainRole)
        {
            if (mMyGameManager.curGameStatus == GameStatus.playing)
            {
                mMyGameManager.addGameTime(20);
            }
        }
    }

    public void setStaminaAndNitroToFull()
    {
        // addPercent takes 0–100 and addEnergyByPercent takes a fraction, so 100 and 1 both mean a
        // full refill, each clamped at the maximum.
        mBikeMovement.mNitrogen.addPercent(100);
        mRoleCtrl.mEnergy.addEnergyByPercent(1);
    }


    /// <summary>
    /// The player stops when either stamina or oil is empty; nitro and heat are not checked.
    /// </summary>
    public bool canStillGo()
    {
        bool ret = true;
        if (getStaminaPercent() <= 0 || getOilPercent() <= 0)
        {
            ret = false;
        }
        return ret;
    }

    public int getDeltaTrackNumForBikeAndRole()
    {
        // Positive when the bike's track number is higher than the role's, and zero when they
        // match.
        return this.mBikeMovement.getCurTrack() - this.mRoleCtrl.mTrackMove.getCurTrack();
    }


    public float getDxForBikeAndRole()
    {
        // Positive when the bike is to the right of the role in world x.
        return this.mBikeMovement.transform.position.x - this.mRoleCtrl.transform.position.x;
    }


    public void setEnableAIControl(bool isEnable)
    {
        mPlayerAIControl.enabled = isEnable;
    }

    public void onDetectGroundItem()
    {
        // Ground-item detection reaches the AI only while its component is enabled.
        if (mPlayerAIControl.enabled)
        {
            this.mPlayerAIControl.onDetectGroundItem();
        }
    }



    /// <summary>
    /// The bonus methods pass their arguments straight to the game manager.
    /// </summary>
    public void showBonusRewardPreivew(string msg, int bonusValue, BonusInfoType type)
    {
        mMyGameManager.showBonusRewardPreivew(msg, bonusValue, type);
    }

    public void showBonusRewardResult(string msg, int bonusValue, BonusInfoType type, BonusInfoStatus status)
    {
        mMyGameManager.showBonusRewardResult(msg, bonusValue, type, status);
    }

    public void showBonusRewardInfo(float origValue, BonusInfoType type, BonusInfoStatus status)
    {
        mMyGameManager.showBonusRewardInfo(origValue, type, status);
    }






}
