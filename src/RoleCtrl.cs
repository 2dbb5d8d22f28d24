/*
 * Drives one rider through riding, falling off, lying down, standing, running and changing tracks.
 * It switches its colliders, fixed joint, ragdoll and shadow, and tells RoleDisplay which
 * animation to show. It calls back into PlayerControl for ground hits, respawn and re-mounting.
 * Setup must run after mPlayerCtrl is assigned, because it reads the bike's ride pose. Falling
 * starts a coroutine chain that waits for the body to settle, picks a face-up or face-down pose,
 * and then either respawns the main role or stands other riders up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoleCtrl : MonoBehaviour
{
    /// <summary>
    /// True from the start and again after getOnBike; dropFromBike and jumpFromBike clear it.
    /// </summary>
    [HideInInspector]
    public bool isOnBike = true;
    /// <summary>
    /// Cleared on any fall and set again only by onRoleStandUpFinished. Together with isOnBike it
    /// gates re-mounting in OnTriggerStay2D.
    /// </summary>
    [HideInInspector]
    public bool isStand = true;


    private float staminaCostSpeed = 5.0f;
    public float roleMoveSpeed = 3.0f;

    /// <summary>
    /// Logic ragdoll in use. Setup chooses ragdollLogicObj1 or ragdollLogicObj2 by ride pose, and
    /// it may be null, in which case ragdoll steps are skipped.
    /// </summary>
    public GameObject ragdollObj;
    public GameObject ragdollDisObj;
    public GameObject ragdollLogicObj1;
    public GameObject ragdollLogicObj2;
    public GameObject ragdollDisObj1;
    public GameObject ragdollDisObj2;
    private SyncDisplayWithLogicTransform mSyncDisplayWithLogicTransform;
    private ResetChildrenTrans ragdollResetTransComp;
    [HideInInspector]
    public RagDollCtrl mRagDollCtrl;

    private FixedJoint2D mFixedJoint2D;
    public RoleDisplay mRoleDisplay;
    public ShadowEffect mShadowEffect;
    [HideInInspector]
    public Energy mEnergy;

    private bool isRunning;

    /// <summary>
    /// Local rotation that standUp restores. Only the rotation is read in the shown code.
    /// </summary>
    private Vector3 initRelativePos;
    private Quaternion initRelativeRot;

    [HideInInspector]
    public Rigidbody2D mRigidbody2D;
    private PolygonCollider2D mPolygonCollider2DForRiding;
    private CapsuleCollider2D mColliderForWalking;
    [HideInInspector]
    public PlayerControl mPlayerCtrl;
    private CollisionStayCheck mCollisionStayCheck;

    [HideInInspector]
    public TrackMove mTrackMove;

    // Use this for initialization
    void Start()
    {
        if (mShadowEffect)
        {
            mShadowEffect.setEnableShadow(false);
        }
    }

    public void Setup()
    {
        mSyncDisplayWithLogicTransform = GetComponent<SyncDisplayWithLogicTransform>();
        mFixedJoint2D = GetComponent<FixedJoint2D>();
        mCollisionStayCheck = GetComponent<CollisionStayCheck>();
        mRigidbody2D = GetComponent<Rigidbody2D>();
        mRigidbody2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        mColliderForWalking = GetComponent<CapsuleCollider2D>();

        mTrackMove = GetComponent<TrackMove>();
        mTrackMove.Setup();

        mEnergy = GetComponent<Energy>();
        mEnergy.Setup();

        mPolygonCollider2DForRiding = GetComponent<PolygonCollider2D>();

        // Fixed centre of mass for the rider's body, set after the Rigidbody2D is fetched.
        mRigidbody2D.centerOfMass = new Vector2(-0.147f, 0.874f);

        //设置ragdoll
        ragdollObj = ragdollLogicObj1;
        ragdollDisObj = ragdollDisObj1;
        // Ride pose 1 switches to the second ragdoll pair, activates it, and points the display
        // sync at it. Any other pose keeps the first pair and leaves the active states as they
        // are.
        if (mPlayerCtrl.mBikeMovement.roleRidePose == 1)
        {
            ragdollObj = ragdollLogicObj2;
            ragdollDisObj = ragdollDisObj2;
            
            ragdollLogicObj1.SetActive(false);
            ragdollLogicObj2.SetActive(true);

            ragdollDisObj1.SetActive(false);
            ragdollDisObj2.SetActive(true);

            mSyncDisplayWithLogicTransform.setSyncTransRoot(ragdollDisObj2, ragdollLogicObj2);
        }

        if (ragdollObj != null)
        {
            mRagDollCtrl = ragdollObj.GetComponent<RagDollCtrl>();
            ragdollResetTransComp = ragdollObj.GetComponent<ResetChildrenTrans>();
            // Each hinge is initialised here, and setRagdollJointsWithBike later links every hinge
            // to the bike body, so both loops walk the same array.
            ragdollResetTransComp.myInit();
            for (int i = 0; i < mRagDollCtrl.mHingeWithForceArray.Length; i++)
            {
                mRagDollCtrl.mHingeWithForceArray[i].myInit();
            }
        }


        mRoleDisplay.mRoleCtrl = this;
        // The display ragdoll is set before RoleDisplay.Setup, because Setup collects its
        // SpriteRenderers from that object.
        mRoleDisplay.ragdollObj = ragdollDisObj;
        mRoleDisplay.Setup();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A ground hit matters only while riding; a rider already on foot touching ground triggers
        // nothing.
        if (collision.collider.gameObject.tag == "GroundTag" || collision.collider.gameObject.tag == "ObsGroundTag")
        {
            if (isOnBike)
            {
                mPlayerCtrl.onPlayerCollideWithGroundWhenOnBike();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Re-mounting happens only when the rider is on foot and standing, and only while touching
        // a "BikeTag1" trigger whose parent bike belongs to the same player, is on the same track,
        // and has stopped moving.
        if (collision.gameObject.tag == "BikeTag1" && !isOnBike && isStand)
        {
            BikeMovement tmpBikeMove = collision.transform.parent.GetComponent<BikeMovement>();
            if (tmpBikeMove)
            {
                string tmpBikePlayerId = tmpBikeMove.mPlayerCtrl.mPlayerId;
                int tmpBikeTrackId = tmpBikeMove.getCurTrack();
                if (tmpBikePlayerId == mPlayerCtrl.mPlayerId && tmpBikeTrackId == mTrackMove.getCurTrack()
                    && tmpBikeMove.isNotMoving())
                {
                    mPlayerCtrl.resetPlayerStats(0f);
                }
            }
        }
    }


    public void setInitRelativeTransform(Vector3 relativePos, Quaternion relativeRot)
    {
        initRelativePos = relativePos;
        initRelativeRot = relativeRot;
    }

    /// <summary>
    /// With no ragdoll object, the display is not switched either. RoleDisplay hides its own sprite
    /// while the ragdoll is shown.
    /// </summary>
    public void setRagdollActive(bool isActive)
    {
        if (ragdollObj)
        {
            ragdollObj.SetActive(isActive);
            mRoleDisplay.setRagdollActive(isActive);
            if (isActive)
            {
                mPlayerCtrl.setCollisionCheckWithOtherPlayers();
            }
        }
    }


    public void dropFromBike()
    {
        mShadowEffect.setEnableShadow(true);

        //主角在计时模式下下车，会扣5秒的时间
        if (mPlayerCtrl.isMainRole && GameDataManager.Instance.mMyGameManager.mGameMode == GameMode.timeMode)
        {
            float tmpTime = 5.0f;
            mPlayerCtrl.mMyGameManager.subGameTime(tmpTime);

            string tmpInfoText = "-" + tmpTime + "s";
            EventCenter.Broadcast(EventType.showPropChangeInfo,
                1, tmpInfoText, transform.position);
        }

        // On a fall the ragdoll is turned off, the joint to the bike is released, and the walking
        // capsule replaces the riding polygon collider before the settle check starts.
        setRagdollActive(false);

        isStand = false;
        isOnBike = false;

        mFixedJoint2D.enabled = false;

        mRoleDisplay.showRoleDropFromBikeAnim();

        mColliderForWalking.enabled = true;
        mPolygonCollider2DForRiding.enabled = false;

        StartCoroutine(lieDownIfNeeded());
    }
    /// <summary>
    /// Same as dropFromBike, but with no time penalty and with a push of (200, 20) so the rider
    /// leaves the bike forwards.
    /// </summary>
    public void jumpFromBike()
    {
        mShadowEffect.setEnableShadow(true);

        setRagdollActive(false);

        isStand = false;
        isOnBike = false;

        mFixedJoint2D.enabled = false;

        mRoleDisplay.showRoleDropFromBikeAnim();
        mRigidbody2D.AddForce(new Vector2(200, 20));

        mColliderForWalking.enabled = true;
        mPolygonCollider2DForRiding.enabled = false;

        StartCoroutine(lieDownIfNeeded());
    }


    //refTrans比如bikeTrans
    public void resetTransform(Transform refTrans, Vector3 bikeDeltaPos)
    {
        //设置display的位置与rotation
        transform.position = refTrans.position;
        // Position and rotation are copied to the body and to the logic ragdoll root, then its
        // children are reset. The track position is synced last, with the bike's offset.
        transform.rotation = refTrans.rotation;
        if (ragdollObj != null)
        {
            //设置ragdoll的位置与rotation
            ragdollObj.transform.position = refTrans.position;
            ragdollObj.transform.rotation = refTrans.rotation;
            ragdollResetTransComp.resetTrans();
        }
        mTrackMove.setDeltaPosAndSync(bikeDeltaPos);
    }

    //服务于setRoleOnBikeForStartGame
    public void getOnBike(Transform bikeTrans, Vector3 bikeDeltaPos)
    {
        // The ragdoll is enabled before resetTransform, so its root is placed on the bike along
        // with the body.
        setRagdollActive(true);
        mShadowEffect.setEnableShadow(false);

        isRunning = false;

        resetTransform(bikeTrans, bikeDeltaPos);

        isOnBike = true;
        setJointWithBike();

        mRoleDisplay.setDirection(true);
        mRoleDisplay.showDriveAnim(mPlayerCtrl.mBikeMovement.roleRidePose);

        mColliderForWalking.enabled = false;
        mPolygonCollider2DForRiding.enabled = true;

        // Clears the rotation freeze that showStandUpAnimWithDelay sets, so the mounted body can
        // tilt with the bike.
        mRigidbody2D.constraints = RigidbodyConstraints2D.None;
    }

    public void showRide()
    {
        mRoleDisplay.showDriveAnim(mPlayerCtrl.mBikeMovement.roleRidePose);
    }


    public void setJointWithBike()
    {
        mFixedJoint2D.enabled = true;
        // The connected body is assigned only when empty, so an existing link is kept on later
        // mounts.
        if (mFixedJoint2D.connectedBody == null)
        {
            mFixedJoint2D.connectedBody = mPlayerCtrl.mBikeMovement.mRigidBody;
        }

        //处理与车相连的ragdoll之间的hinge
        setRagdollJointsWithBike();
    }
    private void setRagdollJointsWithBike()
    {
        Rigidbody2D tmpBikeRigidbody = mPlayerCtrl.mBikeMovement.mRigidBody;
        for (int i = 0; i < mRagDollCtrl.mHingeWithForceArray.Length; i++)
        {
            mRagDollCtrl.mHingeWithForceArray[i].setConnectedRigidbody(tmpBikeRigidbody);
        }
    }




    /// <summary>
    /// Waits 0.3 s, then polls each frame until CollisionStayCheck reports contact and the spin is
    /// below 10 degrees per second. After that it picks the lying pose and starts the next step.
    /// </summary>
    private IEnumerator lieDownIfNeeded()
    {
        yield return new WaitForSeconds(0.3f);

        float thresAngularVel = 10.0f;  //10 degree/s
        while (mCollisionStayCheck.getIsCollisionStay() == false || 
            Mathf.Abs(mRigidbody2D.angularVelocity) >= thresAngularVel)
        {
            yield return null;
        }

        float tmpRot = mRigidbody2D.rotation;
        // The rotation is passed through getAngleWithMinAngle with -180 before the check. A result
        // from 0 to 180 counts as face up, e.g. 90 gives face up and -90 gives face down.
        tmpRot = GameDataManager.Instance.getAngleWithMinAngle(tmpRot, -180f);

        //确认和地面接触且停下來后，这里进一步确认（正躺还是侧躺）
        //在[0, 180]范围的设为正躺，其余设为反躺
        bool isFaceUp = false;
        if (tmpRot >= 0 && tmpRot <= 180)
        {
            isFaceUp = true;
        }
        lieDown(isFaceUp);

        // The main role is respawned through resetStatusWithDelay; every other rider stands up on
        // the spot after 2 s.
        if (mPlayerCtrl.isMainRole)
        {
            StartCoroutine(resetStatusWithDelay(1.0f));
        }
        else
        {
            StartCoroutine(standUpWithDelay(2.0f));
        }
    }
    public void lieDown(bool isFaceUp)
    {
        setShadowForLyingDown(isFaceUp);
        mRoleDisplay.showLyingDownAnim(isFaceUp);
    }




    /// <summary>
    /// The local rotation is restored at once. The stand-up animation and the rotation freeze
    /// follow at the end of the frame in the coroutine.
    /// </summary>
    public void standUp()
    {
        StartCoroutine(showStandUpAnimWithDelay());

        this.transform.localRotation = initRelativeRot;
    }
    private IEnumerator showStandUpAnimWithDelay()
    {
        yield return new WaitForEndOfFrame();

        setShadowForStand();
        mRoleDisplay.showStandUpAnim();

        mRigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    //delay: 比如1.5s
    private IEnumerator resetStatusWithDelay(float delay)
    {
        // Waits the delay, then each frame until the bike stops, then 0.5 s more. It respawns only
        // if the game is still playing.
        yield return new WaitForSeconds(delay);
        //等到bikeMovement的speed已经为0时
        //再开始reset所有属性
        while (mPlayerCtrl.mBikeMovement.isNotMoving() == false)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        //需求: 如果已经结束游戏而角色站起时，不重生
        if (mPlayerCtrl.mMyGameManager.curGameStatus == GameStatus.playing)
        {
            mPlayerCtrl.resetPlayerStatsOnNearestFlatGround();
        }
    }

    private IEnumerator standUpWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        standUp();
    }

    /// <summary>
    /// Reached from RoleDisplay's animation-finished handlers. It makes the rider count as standing
    /// again, which allows re-mounting.
    /// </summary>
    public void onRoleStandUpFinished()
    {
        isStand = true;
        mPlayerCtrl.onPlayerStandUp();
    }



    /// <summary>
    /// Shadow config index 1 is used for face up, 2 for face down, and 0 for standing.
    /// </summary>
    private void setShadowForLyingDown(bool isFaceUp)
    {
        if (isFaceUp)
        {
            mShadowEffect.setCurUsingConfigData(1);
        }
        else
        {
            mShadowEffect.setCurUsingConfigData(2);
        }
    }
    private void setShadowForStand()
    {
        mShadowEffect.setCurUsingConfigData(0);
    }




    public void stand()
    {
        isRunning = false;
        mRoleDisplay.showStandAnim();
    }


    /// <summary>
    /// Without energy the rider just stands. With energy the run animation plays, but the body
    /// moves only while CollisionStayCheck reports contact, by roleMoveSpeed * deltaTime, e.g. 3 *
    /// 0.02 = 0.06 units per call.
    /// </summary>
    public void runLeft()
    {
        if (mEnergy.hasEnergy())
        {
            isRunning = true;
            mRoleDisplay.showRunAnim();
            mRoleDisplay.setDirection(false);


            if (mCollisionStayCheck.getIsCollisionStay())
            {
                Vector2 tmpV2 = new Vector2(transform.position.x, transform.position.y)
                    - new Vector2(roleMoveSpeed * Time.deltaTime, 0.0f);
                mRigidbody2D.MovePosition(tmpV2);
            }
        }
        else
        {
            stand();
        }
    }
    public void runRight()
    {
        if (mEnergy.hasEnergy())
        {
            isRunning = true;
            mRoleDisplay.showRunAnim();
            mRoleDisplay.setDirection(true);

            if (mCollisionStayCheck.getIsCollisionStay())
            {
                Vector2 tmpV2 = new Vector2(transform.position.x, transform.position.y)
                    + new Vector2(roleMoveSpeed * Time.deltaTime, 0.0f);
                mRigidbody2D.MovePosition(tmpV2);
                
            }
        }
        else
        {
            stand();
        }
    }

    public void onRoleGetOnBikeFinished()
    {
        mPlayerCtrl.resetPlayerStats(0f);
    }


    /// <summary>
    /// The track change is attempted whether riding or not. On foot with energy the run animation
    /// is shown as well. The result is the track move's success flag.
    /// </summary>
    public bool moveTrackUp()
    {
        bool isSuccess = mTrackMove.changeTrackUpIfPossible(changeTrackDoneCallBack);
        if (isOnBike == false)
        {
            if(mEnergy.hasEnergy())
            {
                isRunning = true;
                mRoleDisplay.showRunAnim();
            }
        }
        return isSuccess;
    }
    public bool moveTrackDown()
    {
        bool isSuccess = mTrackMove.changeTrackDownIfPossible(changeTrackDoneCallBack);
        if (isOnBike == false)
        {
            if (mEnergy.hasEnergy())
            {
                isRunning = true;
                mRoleDisplay.showRunAnim();
            }
        }

        return isSuccess;
    }

    public void stopChangeTrack()
    {
        mTrackMove.stopChangeTrack();
    }

    public bool getIsChangingTrack()
    {
        return mTrackMove.getIsChangingTrack();
    }

    /// <summary>
    /// Passed to TrackMove as the change-done callback. When a standing rider on foot finishes a
    /// change, the run animation is replaced by the stand animation.
    /// </summary>
    public void changeTrackDoneCallBack(int i)
    {
        if (isOnBike == false && isStand == true)
        {
            mRoleDisplay.showStandAnim();
        }
    }

    /// <summary>
    /// The track index is set first, then the transform is moved onto that track.
    /// </summary>
    public void setCurTrack(int curTrack)
    {
        mTrackMove.setCurTrack(curTrack);
        mTrackMove.syncTransPosWithTrack();
    }

    public bool hasStamina()
    {
        return mEnergy.hasEnergy();
    }

    public float getStaminaPercent()
    {
        return mEnergy.getCurEnergyPercent();
    }

    public void onDetectGroundItem()
    {
        mPlayerCtrl.onDetectGroundItem();
    }
}
