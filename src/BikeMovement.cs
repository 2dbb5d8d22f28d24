/*
 * Drives a 2D motorbike made of a body rigidbody and two wheel joints. Input stored by
 * setMoveCtrlData is turned into wheel motor speeds and body torque on each physics step, and
 * nitrogen thrust, slowdown zones, slipping and clashes change that path. Setup must run first,
 * after mPlayerCtrl is assigned, because it reads the bike stats, wires the wheel, track, energy,
 * heat and nitrogen components and creates the audio source. FixedUpdate reads wheel speed and
 * ground contact, tracks one-wheel, airtime and air-rotation bonuses for the main role, then calls
 * processMoveData and refreshes the engine sound. Slipping, overheating and delayed calls all
 * toggle the shared canBeControlled flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BikeMovement : MonoBehaviour
{

    public Collider2D seatCollider;

    [HideInInspector]
    public AudioSource mAudioSource;
    /// <summary>
    /// Last non-one-shot sound requested; playSoundEffectOfType compares against it so a looping
    /// sound is not restarted on every physics step.
    /// </summary>
    private SoundType curSoundType = SoundType.none;

    /// <summary>
    /// Base engine pitch for the move sound; Setup raises it to 1 for bikeType 1.
    /// </summary>
    float initMoveSoundPitch = 0.4f;

    private bool isBraking = false;
    /// <summary>
    /// Magnitude of the left wheel's angular velocity, refreshed at the start of each FixedUpdate
    /// and used as the starting point for the next motor speed.
    /// </summary>
    private float curWheelSpeedNeg = 0;
    /// <summary>
    /// Upper motor speed before scaling by the speed stat and wheel radius; see Setup for the
    /// worked numbers.
    /// </summary>
    private float WheelSpeedNegLimit = 12000;

    private float moveSoundPitch = 1f;

    /// <summary>
    /// Cap, per-second rise and per-second coasting fall of the motor speed, all derived in Setup
    /// from maxWheelSpeedNeg.
    /// </summary>
    private float maxWheelSpeedNeg = 0;
    private float wheelSpeedAcc = 0;
    private float wheelFricAcc = 0;

    private int bikeType = 0;

    [HideInInspector]
    public PlayerControl mPlayerCtrl;
    [HideInInspector]
    public bool isThrusting = false;

    [HideInInspector]
    public string bikeId;

    [HideInInspector]
    public bool isSlipping = false;

    private bool canClashWithGroundItems = true;

    private BikePropData propData;

    /// <summary>
    /// Running totals for the main role's bonuses; FixedUpdate resets them when a trick ends or the
    /// driver is lost.
    /// </summary>
    private float timeOnOneWheel = 0;
    private float timeInAir = 0;
    private float angleRotatedInAir;
    /// <summary>
    /// Rotation seen on the previous airborne step; recordRotation is false until the first
    /// airborne step has stored it.
    /// </summary>
    private float lastRotation = 0;
    private bool recordRotation = false;

    /// <summary>
    /// A bonus is only shown once its running value goes above these thresholds.
    /// </summary>
    private float minTimeForOnOneWheelReward = 1f;
    private float minTimeForInAirReward = 1.5f;
    private float minAngleForInAirReward = 180f;

	/// <summary>
	/// Set and cleared by onSlowBegin and onSlowEnd, keyed by the wheel object's name; either flag
	/// counts as slowed.
	/// </summary>
	private bool leftWheelIsSlowed = false;
	private bool rightWheelIsSlowed = false;

    /// <summary>
    /// Local y and rotation at Setup; resetTransform2 adds initY back onto the current local y.
    /// </summary>
    private float initY = 0;
    private Quaternion initRot;

    public int roleRidePose = 0;

	private float origBaseMoveInput;

	/// <summary>
	/// Extra factor built up while driving forward on the ground; in the shown code it feeds only
	/// the move-sound pitch target.
	/// </summary>
	private float curBaseMoveSpeedUpFac;

	private float speedFac = 1f;

    [HideInInspector]
    public Rigidbody2D mRigidBody;
    public Rigidbody2D mLeftWheelRigidBody;
    public Rigidbody2D mRightWheelRigidBody;

    private PolygonCollider2D mColliderForDriving;
    private CapsuleCollider2D mColliderForFallingDown;

    [HideInInspector]
    public Energy mEnergy;
    [HideInInspector]
    public Heat mHeat;
    [HideInInspector]
    public Nitrogen mNitrogen;

    [HideInInspector]
    public WheelCtrl mLeftWheelCtrl;
    [HideInInspector]
    public WheelCtrl mRightWheelCtrl;
    public Transform mLeftWheelCenter;
    public Transform mRightWheelCenter;

    public Transform mRoleCenter;

    public Transform mMassCenter;

    //操作
    [HideInInspector]
    public bool canBeControlled = true;
    [HideInInspector]
    public bool hasDriver = true;
    [HideInInspector]
    public bool isNormalState = true;

    float mMoveInputValue;
    float mTurnInputValue;
    float moveInput;

    public int maxTrackNum = 4;

    [HideInInspector]
    public TrackMove mTrackMove;

    public float mMaxSpeed = 10;

    /// <summary>
    /// Force and in-air torque limits for the non-motor branch and for air rotation;
    /// maxEngineTorque is the on-ground turning limit.
    /// </summary>
    private float maxEngineForce = 20f;//20
    public float maxEngineTorque = 10;//10
    private float maxEngineTorqueInAir = 3.6f;//3.6

    public float baseMoveInput = 1;

	private float baseMoveSpeedUpFac = 0.1f;//0.1
	private float baseMoveMaxSpeedUpFac = 1f;//1

	//摩托车的极限速度：
	private float maxXSpeed = 30f;

	private float oilCostSpeed = 1f;

    //摩托车轮子的弹簧电机设置：
    public WheelJoint2D leftWheel;
    public WheelJoint2D rightWheel;
    /// <summary>
    /// Local copies of the joint motors; JointMotor2D is a struct, so each change must be written
    /// back to the joint's motor property to take effect.
    /// </summary>
    private JointMotor2D jmL;
    private JointMotor2D jmR;
	/// <summary>
	/// True here and not changed by the shown code, so processMoveData takes the wheel-motor
	/// branch.
	/// </summary>
	private bool useMotorForDriving = true;
    /// <summary>
    /// Wheel joint motor fields from Unity's 2D physics; motor speeds are in degrees per second.
    /// </summary>
    private float motorValue = -2000f;
	private float curMotorSpeed;
  
    private float accFac = 1f;
    private float normalSpeedFac = 1f;
     private bool canUseBrake = true;

    void Start()
    {
    }

    public void Setup(string tmpBikeId)
    {
        bikeId = tmpBikeId;
        // Stats come from the game data by id; acc and speed are treated as percentages, so 100
        // means factor 1 in the formulas below.
        propData = GameDataManager.Instance.getBikePropData(bikeId);
        bikeType = propData.bikeType;
        accFac = propData.acc / 100f * 2f;
        normalSpeedFac = propData.speed / 100f * 1.5f;
        // The main role starts with no base input and doubled accFac; origBaseMoveInput keeps
        // whichever value results.
        if(mPlayerCtrl.isMainRole)
        {
			baseMoveInput = 0;
            accFac *= 2f;
        }

		origBaseMoveInput = baseMoveInput;
        
        initY = transform.localPosition.y;
        initRot = transform.localRotation;

        mLeftWheelCtrl = mLeftWheelRigidBody.GetComponent<WheelCtrl>();
        mRightWheelCtrl = mRightWheelRigidBody.GetComponent<WheelCtrl>();
        // Each wheel controller gets a back reference so it can report ground contact, clashes,
        // slips and slowdowns to this component.
        mLeftWheelCtrl.Setup();
        mRightWheelCtrl.Setup();
        mLeftWheelCtrl.mBikeMovement = this;
        mRightWheelCtrl.mBikeMovement = this;

        // Offset of each wheel from the bike in local space, stored so the wheel controllers can
        // later be placed relative to the body.
        Vector3 disLeft = mLeftWheelCtrl.transform.localPosition - transform.localPosition;
        mLeftWheelCtrl.setInitRelativePos(disLeft);

        Vector3 disRight = mRightWheelCtrl.transform.localPosition - transform.localPosition;
        mRightWheelCtrl.setInitRelativePos(disRight);

        float wheelRadius = mLeftWheelCtrl.wheelRadius;

        // Wheels smaller than 0.22 get a factor above 1 and larger wheels get less, so the same
        // motor speed rolls both to a similar ground speed.
        float radiusSpeedFac = 0.22f / wheelRadius;



        normalSpeedFac *= radiusSpeedFac;
        // Top motor speed scales with the bike's speed stat and inversely with wheel radius, so
        // bikes with different wheels reach the same ground speed. With speed 100 and a radius of
        // 0.22, the factor is 1 and the cap is 12000; a radius of 0.44 halves it to 6000.
        maxWheelSpeedNeg = (propData.speed / 100f) * WheelSpeedNegLimit * radiusSpeedFac;
        // Time from zero to top motor speed is 5 s divided by 1 + acc/100: acc 100 gives 2.5 s, so
        // with a cap of 12000 the rise is 4800 per second.
        float tmpAccTime = 5f;
        tmpAccTime /= 1f + propData.acc / 100f;
        wheelSpeedAcc = maxWheelSpeedNeg / tmpAccTime;
        // Coasting with no input drops the motor speed from its cap to zero in 5 s.
        wheelFricAcc = maxWheelSpeedNeg / 5f;

        jmL = leftWheel.motor;
        jmR = rightWheel.motor;

		// Only the left wheel's motor starts enabled; processMoveData turns both motors on or off
		// every step from then on.
		if (useMotorForDriving)
		{
			leftWheel.useMotor = true;
			rightWheel.useMotor = false;
		}
		else
		{
			leftWheel.useMotor = false;
			rightWheel.useMotor = false;
		}

        // A 3D-blended source with linear rolloff, so the engine fades to silence at 20 units from
        // the listener.
        mAudioSource = gameObject.AddComponent<AudioSource>();
        mAudioSource.spatialBlend = 1.0f;
        mAudioSource.playOnAwake = false;
        mAudioSource.rolloffMode = AudioRolloffMode.Linear;
        mAudioSource.maxDistance = 20.0f;

        if(bikeType == 1)
        {
            initMoveSoundPitch = 1f;
        }
        mColliderForDriving = GetComponent<PolygonCollider2D>();
        mColliderForFallingDown = GetComponent<CapsuleCollider2D>();
        mRigidBody = GetComponent<Rigidbody2D>();
        // Continuous detection keeps the fast-moving body from passing through thin ground
        // colliders.
        mRigidBody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

        mTrackMove = GetComponent<TrackMove>();
        mTrackMove.Setup();

        mEnergy = GetComponent<Energy>();
        mEnergy.Setup();

        mHeat = GetComponent<Heat>();
        mHeat.Setup(propData.heatCapacity);
        mHeat.mBikeMovement = this;

        mNitrogen = GetComponent<Nitrogen>();
        // Nitrogen is set up only when the component exists, and it uses the same heatCapacity
        // stat as Heat.
        if(mNitrogen)
        {
            mNitrogen.Setup(propData.heatCapacity);
            mNitrogen.mBikeMovement = this;
        }

        //设置刚体的重心
        mRigidBody.centerOfMass = mMassCenter.localPosition;
    }



    /// <summary>
    /// Freezing position while leaving rotation free lets the bike turn in place; false clears
    /// every constraint.
    /// </summary>
    public void setOnlyRotEnable(bool onlyRot)
    {
        if (onlyRot)
        {
            mRigidBody.constraints = RigidbodyConstraints2D.FreezePosition;
        }
        else
        {
            mRigidBody.constraints = RigidbodyConstraints2D.None;
        }
    }

    void Update()
    {
        // During the tutorial, while a turn-up or turn-down step is in its prepare state, a driven
        // bike more than 1.5 units above the ground at its own x shows the hint and pauses the
        // game.
        if(!GameDataManager.Instance.mMyGameManager.mMyTutorialManager.allTutorFinished)
        {
            if(GameDataManager.Instance.mMyGameManager.mMyTutorialManager.checkIfHasTutorWithStatus(TutorialId.turnDown,
                    TutorialStatus.prepare) || GameDataManager.Instance.mMyGameManager.mMyTutorialManager.checkIfHasTutorWithStatus(
                        TutorialId.turnUp, TutorialStatus.prepare))
            {
                if(hasDriver && !isOnGround)
                {
                    Vector3 curPos = transform.position;
                    float groundY = mPlayerCtrl.mMyGameManager.mMapManager.getGroundYAtPosX(curPos.x);
                    if(curPos.y - groundY > 1.5f)
                    {
                        GameDataManager.Instance.mMyGameManager.mMyTutorialManager.showTutorHint();
                        GameDataManager.Instance.mMyGameManager.pauseGame();
                    }
                }
            }
        }
       
    }

    /// <summary>
    /// Lifts the bike back by initY and rights it; if it is upside down it is also lowered 0.5 and
    /// turned by 180 degrees.
    /// </summary>
    public void resetTransform2()
    {
        if(mPlayerCtrl.isMainRole)
        {
            GameDataManager.Instance.pauseTheUnityEditor();
        }
       
        Vector3 curPos = transform.localPosition;
        curPos.y += initY;

        float tmpAngle = transform.rotation.eulerAngles.z;
		// Brings the angle into -180..180 first, so the upside-down checks below work on any
		// stored euler value.
		while(tmpAngle > 180)
		{
			tmpAngle -= 360;
		}
		while(tmpAngle < -180)
		{
			tmpAngle += 360;
		}
        if(Mathf.Abs(tmpAngle) > 90)
        {
            curPos.y -= 0.5f;
        }
        // Flips an upside-down angle into -90..90: 150 becomes -30 and -120 becomes 60, leaving
        // the bike facing the same way but upright.
        if(tmpAngle > 90)
        {
            tmpAngle -= 180;
        }
        else if(tmpAngle < -90)
        {
            tmpAngle += 180;
        }

        transform.localPosition = curPos;
        transform.rotation = Quaternion.Euler(0, 0, tmpAngle);

        // The wheels are moved to the center markers on the body, which the body's new pose has
        // already moved.
        mLeftWheelCtrl.resetTransform(mLeftWheelCenter.position);
        mRightWheelCtrl.resetTransform(mRightWheelCenter.position);
    }

    /// <summary>
    /// Places the bike 0.05 above the ground at its x plus deltaX, tilted to match the ground
    /// slope, and clears slip, speed-up and sound pitch.
    /// </summary>
    public void resetTransform(float deltaX = 0)//复位位姿
    {
        stopSlip();
        Vector3 curPos = transform.position;

        curPos.x += deltaX;

        float nextDeltaX = 0.05f;
        // The slope is sampled over a step of 0.05 in x; if the ground rises 0.05 over that step,
        // the vector is (0.5, 0.5) and its angle to the x axis is 45 degrees.
        float curY = mPlayerCtrl.mMyGameManager.mMapManager.getGroundYAtPosX(curPos.x);
        float nextY = mPlayerCtrl.mMyGameManager.mMapManager.getGroundYAtPosX(curPos.x + nextDeltaX);
        float deltaY = 0.05f;
        curPos.y = curY + deltaY;
        float disY = nextY - curY;
        Vector2 vNeg = new Vector2(1, 0);
        // Multiplying both parts by 10 keeps the vector's direction, so the angle is unchanged.
        Vector2 v = new Vector2(nextDeltaX * 10, disY * 10);
        
        float zAngle = GameDataManager.Instance.getVectorAngle(vNeg, v);

        transform.rotation = Quaternion.Euler(0, 0, zAngle);

        transform.position = curPos;

        // The wheels are placed after the body so they take its new pose.
        mLeftWheelCtrl.resetTransform(mLeftWheelCenter.position);
        mRightWheelCtrl.resetTransform(mRightWheelCenter.position);

		curBaseMoveSpeedUpFac = 0;

        moveSoundPitch = initMoveSoundPitch;
        setBikeSoundWithMoveStatus();
    }

    /// <summary>
    /// Applies to the body and both wheels together, so the wheels never keep simulating while the
    /// body is frozen or the other way round.
    /// </summary>
    public void setKinematic(bool tmpValue)
    {
        mRigidBody.isKinematic = tmpValue;

        mLeftWheelRigidBody.isKinematic = tmpValue;
        mRightWheelRigidBody.isKinematic = tmpValue;
    }

    /// <summary>
    /// Only stores the input; it is applied on the next FixedUpdate through processMoveData.
    /// </summary>
    public void setMoveCtrlData(float tmpMoveInputValue, float tmpTurnInputValue)
    {
        mMoveInputValue = tmpMoveInputValue;
        mTurnInputValue = tmpTurnInputValue;
    }

	/// <summary>
	/// Turns the stored move and turn input into wheel motor speeds, or into a force when motors
	/// are off, and then into body torque. It runs once per FixedUpdate, after curWheelSpeedNeg and
	/// isOnGround are refreshed.
	/// </summary>
	void processMoveData()
	{
		if (useMotorForDriving)
		{
            if(mMoveInputValue == 0 || mMoveInputValue > 0)
            {
                isBraking = false;
            }
            else if(mMoveInputValue < 0)
            {
                isBraking = true;
            }

			bool isMoving = false;
			if (mMoveInputValue > 0 || mMoveInputValue < 0 || isThrusting)
			{
				isMoving = true;
			}


			if (isOnGround && canBeControlled && hasDriver && 
				!leftWheelIsSlowed && !rightWheelIsSlowed && mMoveInputValue > 0)
			{
				// The extra base speed builds at 0.1 per second up to 1, which takes 10 s. It only
				// builds on the ground, with control and a driver, no slowed wheel and a positive
				// mMoveInputValue.
				if(curBaseMoveSpeedUpFac < baseMoveMaxSpeedUpFac)
                {
                    curBaseMoveSpeedUpFac += baseMoveSpeedUpFac * Time.fixedDeltaTime;
                    if(curBaseMoveSpeedUpFac > baseMoveMaxSpeedUpFac)
                    {
                        curBaseMoveSpeedUpFac = baseMoveMaxSpeedUpFac;
                    }
                }
			}
            else
            {
                // Losing the driver clears the speed-up at once; otherwise it decays at 0.05 per
                // second, so a full 1 takes 20 s to fall to 0.
                if(!hasDriver)
                {
                    curBaseMoveSpeedUpFac = 0;
                }
                if(curBaseMoveSpeedUpFac > 0)
                {
                    curBaseMoveSpeedUpFac -= (baseMoveSpeedUpFac * 0.5f) * Time.fixedDeltaTime;
                    if(curBaseMoveSpeedUpFac < 0)
                    {
                        curBaseMoveSpeedUpFac = 0;
                    }
                }
            }

			// The next motor speed starts from the measured wheel speed rather than from the last
			// value sent to the motor.
			float tmpMotorSpeed = curWheelSpeedNeg;
			if(mMoveInputValue > 0 || isThrusting)
			{

                float tmpWheelSpeedAcc = wheelSpeedAcc;
                float tmpMaxWheelSpeedNeg = maxWheelSpeedNeg;
                // Thrust doubles both rise and cap: with acc 100 and a cap of 12000, one 0.02 s
                // step adds 192 instead of 96, up to 24000.
                if(isThrusting)
                {
                    tmpWheelSpeedAcc *= 2;
                    tmpMaxWheelSpeedNeg *= 2;
                }

                    // Only the speed before the step is compared with the cap, so one step can go
                    // just past it.
                    if(curWheelSpeedNeg < tmpMaxWheelSpeedNeg)
    				{

    					tmpMotorSpeed += (tmpWheelSpeedAcc) * Time.fixedDeltaTime;
    				}
				
			}
			else if(mMoveInputValue < 0)
			{
				// A negative input sets the motor speed to zero, and a zero-speed motor holds its
				// wheel against turning; this is the brake.
				tmpMotorSpeed = 0;
			}
			else
			{
				// With no input the speed falls by wheelFricAcc per second and stops at zero.
				tmpMotorSpeed -= (wheelFricAcc) * Time.fixedDeltaTime;
				if(tmpMotorSpeed < 0)
				{
					tmpMotorSpeed = 0;
				}
			}
			if (!hasDriver)
			{
				leftWheel.useMotor = false;
				rightWheel.useMotor = false;
			}
			else
			{
				if (canBeControlled)
				{
					// A slowed bike is driven even with no input: its speed is cut to 60 percent
					// but kept at 1000 or more, which also overrides a brake's zero.
					if (getIsSlowed() || isMoving)
					{
						if(getIsSlowed())
						{
							float slowedMotorFac = 0.6f;
							tmpMotorSpeed *= slowedMotorFac;
							if (tmpMotorSpeed < 1000)
							{
								tmpMotorSpeed = 1000;
							}
						}

						// Positive angles in Unity 2D are counterclockwise, so the clockwise wheel
						// spin that rolls the bike toward its local right needs a negative motor
						// speed.
						float tmpJointMotorSpeed = -tmpMotorSpeed;
						leftWheel.useMotor = true;
						jmL.motorSpeed = tmpJointMotorSpeed;
						leftWheel.motor = jmL;

						rightWheel.useMotor = true;
						jmR.motorSpeed = tmpJointMotorSpeed;
						rightWheel.motor = jmR;

						// When braking, only the left wheel keeps its motor, locked at zero speed,
						// while the right wheel rolls freely.
						if(canUseBrake)
						{
							if (mMoveInputValue < 0)
							{
								rightWheel.useMotor = false;
							}
						}
					}
					else
					{
						leftWheel.useMotor = false;
						rightWheel.useMotor = false;
					}
				}
				else
				{
					leftWheel.useMotor = false;
					rightWheel.useMotor = false;
				}
			}

		}
		else
		{
			// Force-based driving: a local-x force scaled by the input, skipped on any step where
			// x velocity is over maxXSpeed, in which case the velocity is clamped instead.
			float tmpMoveForce = maxEngineForce * mMoveInputValue;
			Vector2 curVelocity = mRigidBody.velocity;
			if (curVelocity.x > maxXSpeed)
			{
				curVelocity.x = maxXSpeed;
				mRigidBody.velocity = curVelocity;
			}
			else
			{
				Vector2 tmpForce = new Vector2(tmpMoveForce, 0);
				mRigidBody.AddRelativeForce(tmpForce);
			}
		}

		if (canBeControlled)
		{
			// A negative turn input gives positive, counterclockwise torque, which the code treats
			// as nose up; a positive input gives nose down.
			if (Mathf.Abs(mTurnInputValue) > 0.001f)
			{
					float tmpMaxTorque = maxEngineTorque;
					if (!isOnGround)
                    {
                        tmpMaxTorque = maxEngineTorqueInAir;
                    }
                    float torqueValue = -1f * tmpMaxTorque * mTurnInputValue;
					if(isOnGround)
					{
						// The body rotation is brought into -180..180 so the limits below can
						// compare it directly.
						float tmpZAngle = mRigidBody.rotation;
						while(tmpZAngle > 180)
						{
							tmpZAngle -= 360;
						}
						while(tmpZAngle < -180)
						{
							tmpZAngle += 360;
						}

                        if(mTurnInputValue < 0)
						{
                            //头朝上
							float minAngle = 0;
							float maxAngle = 80;
							if(tmpZAngle < maxAngle)
							{

								if(tmpZAngle > minAngle)
								{
									//control
									float tmpPercent = (tmpZAngle - minAngle) / (maxAngle - minAngle);
									float tmpFac = Mathf.Lerp(1, 0, tmpPercent);
									torqueValue *= tmpFac;
								}
							}
							else
							{
								torqueValue = 0;
							}
						}
                        else//头朝下
                        {
                            float minAngle = -50;
                            float maxAngle = 0;
                            if(tmpZAngle > minAngle)
                            {
                                if(tmpZAngle < maxAngle)
                                {
                                    //control
                                    float tmpPercent = (maxAngle - tmpZAngle) / (maxAngle - minAngle);
                                    float tmpFac = Mathf.Lerp(1, 0, tmpPercent);
                                    torqueValue *= tmpFac;
                                }
                            }
                            else
                            {
                                torqueValue = 0;
                            }
                        }
					}
					else
					{
						// In the air, above 360 degrees per second of spin, torque that would add
						// to the spin is dropped, while torque against it still applies.
						if (Mathf.Abs(mRigidBody.angularVelocity) > 360)
						{
							if (mRigidBody.angularVelocity > 0)
							{
								if (torqueValue > 0)
								{
									torqueValue = 0;
								}
							}
								
							if (mRigidBody.angularVelocity < 0)
							{
								if (torqueValue < 0)
								{ 
									torqueValue = 0;
								}
							}
						}
					}


					mRigidBody.AddTorque(torqueValue); 
                // Only a nose-down torque that is still nonzero after the limits starts the
                // lean-forward animation; it stops when turn input ends or control is lost.
                if(torqueValue < 0)
                {
                    //Lean Forward
                    mPlayerCtrl.mRoleCtrl.mRoleDisplay.showLeanForwardAnim();
                }
			}
			else
			{
                    mPlayerCtrl.mRoleCtrl.mRoleDisplay.stopLeanForwardAnim();
			}
		}
		else
		{
            mPlayerCtrl.mRoleCtrl.mRoleDisplay.stopLeanForwardAnim();
		}
	}

    public bool getIsOnGround()
    {
        return isOnGround;
    }

    private bool isOnGround;

    /// <summary>
    /// The order matters: wheel speed and ground state are read first because the bonus tracking,
    /// processMoveData and the sound all depend on them.
    /// </summary>
    void FixedUpdate()
    {
			// Only the left wheel is measured, and its sign is dropped so the value is a speed
			// magnitude.
			curWheelSpeedNeg = -mLeftWheelRigidBody.angularVelocity;
			if (curWheelSpeedNeg < 0)
			{
				curWheelSpeedNeg = -curWheelSpeedNeg;
			}

		// The bike counts as on the ground if either wheel is.
		isOnGround = (mLeftWheelCtrl.getIsOnGround() || mRightWheelCtrl.getIsOnGround());

        bool isDoingOneWheel = false;


        // Dust is shown for each wheel that is both on the ground and running, and hidden for each
        // wheel that is not.
        if(mLeftWheelCtrl.getIsOnGround() && mLeftWheelCtrl.isRunning())
        {
            mPlayerCtrl.mBikeDisplay.setDustEffect(true, true);
        }
        else
        {
            mPlayerCtrl.mBikeDisplay.setDustEffect(false, true);
        }

        if(mRightWheelCtrl.getIsOnGround() && mRightWheelCtrl.isRunning())
        {
            mPlayerCtrl.mBikeDisplay.setDustEffect(true, false);
        }
        else
        {
            mPlayerCtrl.mBikeDisplay.setDustEffect(false, false);
        }

        if(mPlayerCtrl.isMainRole)
        {
            // Without a driver, every trick already past its threshold, and an air-rotation
            // preview that is showing, is reported as failed, then all trick state is cleared.
            if(!hasDriver)
            {
                if(timeOnOneWheel > minTimeForOnOneWheelReward)
                {
                    mPlayerCtrl.showBonusRewardInfo(timeOnOneWheel, BonusInfoType.onOneWheel, BonusInfoStatus.failed);
                }

                if(timeInAir > minTimeForInAirReward)
                {
                    mPlayerCtrl.showBonusRewardInfo(timeInAir, BonusInfoType.timeInAir, BonusInfoStatus.failed);
                }

                if(mPlayerCtrl.mMyGameManager.isShowingBonusRewardPreviewOfType(BonusInfoType.rotateInAir))
                {
                    mPlayerCtrl.showBonusRewardInfo(angleRotatedInAir, BonusInfoType.rotateInAir, BonusInfoStatus.failed);
                }



                timeOnOneWheel = 0;
                timeInAir = 0;
                recordRotation = false;
                lastRotation = 0;
                angleRotatedInAir = 0;

            }
            else
            {
                // One-wheel riding means the left wheel is down and the right is up, and it only
                // counts while the main role's x speed is above 1.
                if(isOnGround && !mRightWheelCtrl.getIsOnGround())
                {
                    if(GameDataManager.Instance.mMyGameManager.mMapManager.curMainRoleSpeedX > 1)
                    {
                        isDoingOneWheel = true;
                    }
                }

                if(isDoingOneWheel)
                {
                    timeOnOneWheel += Time.fixedDeltaTime;
                    if(timeOnOneWheel > minTimeForOnOneWheelReward)
                    {
                        mPlayerCtrl.showBonusRewardInfo(timeOnOneWheel, BonusInfoType.onOneWheel, BonusInfoStatus.doing);
                    }
                }
                else
                {
                    // When a one-wheel run ends after more than 1 s it is reported as earned;
                    // shorter runs are dropped without a report.
                    if(timeOnOneWheel > minTimeForOnOneWheelReward)
                    {
                        mPlayerCtrl.showBonusRewardInfo(timeOnOneWheel, BonusInfoType.onOneWheel, BonusInfoStatus.earned);
                    }
                    timeOnOneWheel = 0;
                }

                if(!isOnGround)
                {
                    timeInAir += Time.fixedDeltaTime;
                    if(timeInAir > minTimeForInAirReward)
                    {
                        mPlayerCtrl.showBonusRewardInfo(timeInAir, BonusInfoType.timeInAir, BonusInfoStatus.doing);
                    }

                    // The first airborne step only records the rotation; from then on each step
                    // adds the change since the last step.
                    if(!recordRotation)
                    {
                        recordRotation = true;
                        lastRotation = GameDataManager.Instance.getAngleWithMinAngle(mRigidBody.rotation, 0f);
                    }
                    else
                    {
                        float curRotation = GameDataManager.Instance.getAngleWithMinAngle(mRigidBody.rotation, 0f);
                        // Summing the change per step, instead of reading the angle once, lets
                        // angleRotatedInAir go past 360 and keeps its sign as the spin direction.
                        float tmpOffsetAngle = curRotation - lastRotation;
                        tmpOffsetAngle = GameDataManager.Instance.getAngleWithMinAngle(tmpOffsetAngle, -180f);
                        angleRotatedInAir += tmpOffsetAngle;
                        lastRotation = curRotation;

                        if(Mathf.Abs(angleRotatedInAir) > minAngleForInAirReward)
                        {
                            mPlayerCtrl.showBonusRewardInfo(angleRotatedInAir, BonusInfoType.rotateInAir, BonusInfoStatus.doing);
                        }
                    }
                }
                else
                {
                    // On landing, airtime over 1.5 s is earned; an air-rotation preview that is
                    // showing is earned if more than 180 degrees were turned and failed otherwise.
                    if(timeInAir > minTimeForInAirReward)
                    {
                        mPlayerCtrl.showBonusRewardInfo(timeInAir, BonusInfoType.timeInAir, BonusInfoStatus.earned);
                    }

                    if(mPlayerCtrl.mMyGameManager.isShowingBonusRewardPreviewOfType(BonusInfoType.rotateInAir))
                    {
                        if(Mathf.Abs(angleRotatedInAir) > minAngleForInAirReward)
                        {
                            mPlayerCtrl.showBonusRewardInfo(angleRotatedInAir, BonusInfoType.rotateInAir, BonusInfoStatus.earned);
                        }
                        else
                        {
                            mPlayerCtrl.showBonusRewardInfo(angleRotatedInAir, BonusInfoType.rotateInAir, BonusInfoStatus.failed);
                        }
                    }

                    timeInAir = 0;
                    recordRotation = false;
                    lastRotation = 0;
                    angleRotatedInAir = 0;
                }
                
            }
        }

        processMoveData();

        // Thrust is cancelled once control, the driver or enough nitrogen is lost, and heat,
        // nitrogen and display are told through setBikeCompWithThrustStatus.
        if(!canBeControlled || !hasDriver || !mNitrogen.hasEnoughValue())
        {
            if(isThrusting)
            {
                isThrusting = false;
                setBikeCompWithThrustStatus();
            }
           
        }

        setBikeSoundWithMoveStatus();
    }

    /// <summary>
    /// Starting thrust needs control, a driver, enough nitrogen and no thrust already running; the
    /// start sound is one-shot so it plays over the engine loop without replacing it.
    /// </summary>
    public void startThrustingIfPossible()
    {
        if(canBeControlled && hasDriver && mNitrogen.hasEnoughValue() && !isThrusting)
        {
            isThrusting = true;
            setBikeCompWithThrustStatus();
            playSoundEffectOfType(SoundType.bikeThrustBegin, false, true);
        }
    }

    /// <summary>
    /// Keeps heating, nitrogen use and the accelerating display in step with isThrusting; call it
    /// after every change to that flag.
    /// </summary>
    public void setBikeCompWithThrustStatus()
    {
        mHeat.setIsHeating(isThrusting);
        mNitrogen.setIsConsuming(isThrusting);
        mPlayerCtrl.mBikeDisplay.setIsAccelerating(isThrusting);
    }

    /// <summary>
    /// Status 0 uses the driving polygon and lets the wheels collide; status 1 uses the falling
    /// capsule and turns wheel collisions off; any other value changes nothing.
    /// </summary>
    public void setColliderForStatus(int tmpStatus)
    {
        if(tmpStatus == 0)//drivering
        {
            mColliderForDriving.enabled = true;
            mColliderForFallingDown.enabled = false;

            mLeftWheelCtrl.setEnableCollide(true);
            mRightWheelCtrl.setEnableCollide(true);
        }
        else if(tmpStatus == 1)//falldown
        {
            mColliderForDriving.enabled = false;
            mColliderForFallingDown.enabled = true;

            mLeftWheelCtrl.setEnableCollide(false);
            mRightWheelCtrl.setEnableCollide(false);
        }
    }

    public void setEnableControl(bool isEnable)
    {
        canBeControlled = isEnable;
    }

    public bool getEnableControl()
    {
        return canBeControlled;
    }


    /// <summary>
    /// Earlier pending delayed calls are not cancelled, so each one applies its value when its own
    /// delay ends.
    /// </summary>
    public void setEnableControlWithDelay(bool isEnable, float delay)
    {
        StartCoroutine(setEnableControlCrot(isEnable, delay));
    }

    IEnumerator setEnableControlCrot(bool isEnable, float delay)
    {
        yield return new WaitForSeconds(delay);
        setEnableControl(isEnable);
    }


    public bool moveTrackUp()
    {
        // Passes null to the track mover and returns whether the track change could start.
        return mTrackMove.changeTrackUpIfPossible(null);
    }

    public bool moveTrackDown()
    {
        return mTrackMove.changeTrackDownIfPossible(null);
    }

    public void stopChangeTrack()
    {
        mTrackMove.stopChangeTrack();
    }

    public int getCurTrack()
    {
        return mTrackMove.getCurTrack();
    }

    /// <summary>
    /// Sets the track index and then moves the transform to match it.
    /// </summary>
    public void setCurTrack(int curTrack)
    {
        mTrackMove.setCurTrack(curTrack);
        mTrackMove.syncTransPosWithTrack();
    }

    /// <summary>
    /// A clash stops slipping, gives an impulse torque of -6, which is clockwise and so noses down,
    /// and reports the hit. Further clashes are ignored for 1 s and while the player is invincible.
    /// </summary>
    public void onWheelClash(bool isBike = false)
    {
        if(canClashWithGroundItems && !mPlayerCtrl.isInvincible())
        {
            canClashWithGroundItems = false;
            stopSlip();
            mRigidBody.AddTorque(-6f, ForceMode2D.Impulse);

            mPlayerCtrl.onPlayerCollideWithGroundWhenOnBike();
            StartCoroutine(StopClashStateWithDelay(1f));

            if(isBike)
            {
                playSoundEffectOfType(SoundType.bikeHitBike);
            }
            else
            {
                playSoundEffectOfType(SoundType.bikeHitStone);
            }
        }
    }

	IEnumerator StopClashStateWithDelay(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		canClashWithGroundItems = true;
	}
    //车轮打滑
    public void onWheelSlip()
    {
        if(isSlipping)
        {
            return;
        }

        isSlipping = true;

        setEnableControl(false);

        mLeftWheelCtrl.Slip();

        mRightWheelCtrl.Slip();


        StartCoroutine(shakeWithSlip());
    }

	/// <summary>
	/// The wheel is recognised by its object name; any other name sets neither flag but still sets
	/// speedFac to 1 minus slowPercent.
	/// </summary>
	public void onSlowBegin(string objName, float slowPercent)
	{
		if(objName == "bikeWheelLeft")
		{
			leftWheelIsSlowed = true;
		}
		else if(objName == "bikeWheelRight")
		{
			rightWheelIsSlowed = true;
		}
		speedFac = 1f  - slowPercent;
	}

	public void onSlowEnd(string objName)
	{
		if(objName == "bikeWheelLeft")
		{
			leftWheelIsSlowed = false;
		}
		else if(objName == "bikeWheelRight")
		{
			rightWheelIsSlowed = false;
		}
	}

	private bool getIsSlowed()
	{
		return (leftWheelIsSlowed || rightWheelIsSlowed);
	}

    /// <summary>
    /// The ragdoll is turned off during the slip animation, and stopSlip turns it back on.
    /// </summary>
    IEnumerator shakeWithSlip()
    {
        mPlayerCtrl.mRoleCtrl.mRoleDisplay.setRagdollActive(false);
        mPlayerCtrl.mBikeDisplay.showSlipAnim();
        mPlayerCtrl.mRoleCtrl.mRoleDisplay.showSlipAnim();


        yield return StartCoroutine(StopSlipWithDelay(1f));
    }

    /// <summary>
    /// The torque impulse is given only if the bike is still on the ground when the delay ends.
    /// </summary>
    IEnumerator shakeWithDelay(float delay, float torque)
    {
        yield return new WaitForSeconds(delay);
        if(isOnGround)
        {
            mRigidBody.AddTorque(torque, ForceMode2D.Impulse);
        }
    }

    /// <summary>
    /// After the delay the slip ends only if it is still active, the driver is still on and the
    /// bike is in its normal state; otherwise it is left for another caller to end.
    /// </summary>
    IEnumerator StopSlipWithDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if(isSlipping && hasDriver && isNormalState)
        {
            stopSlip();
        }
    }

    /// <summary>
    /// Undoes onWheelSlip: ragdoll, animations, ride pose, control and wheel slip are restored. It
    /// does nothing when not slipping, so it can be called on every reset or clash.
    /// </summary>
    public void stopSlip()
    {
        if(isSlipping)
        {
            isSlipping = false;

			mPlayerCtrl.mRoleCtrl.mRoleDisplay.setRagdollActive(true);
            mPlayerCtrl.mBikeDisplay.showNormalAnim();
            mPlayerCtrl.mRoleCtrl.showRide();


            setEnableControl(true);

            mLeftWheelCtrl.stopSlip();
            mRightWheelCtrl.stopSlip();

            setBikeSoundWithMoveStatus();
        }
    }

    /// <summary>
    /// Overheating and cooling share canBeControlled with slipping, so whichever ends first turns
    /// control back on.
    /// </summary>
    public void onOverHeated()
    {
        setEnableControl(false);
    }


    public void onCoolDownFinished()
    {
        setEnableControl(true);
    }

    public void onBikeCollideGround(bool isObs)
    {
        mPlayerCtrl.onBikeCollideGround(isObs);
    }

    public void onWheelCollideGround(bool isObs)
    {
        onBikeCollideGround(isObs);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Both ground tags are reported with isObs set to false.
        if (collision.collider.gameObject.tag == "GroundTag" || collision.collider.gameObject.tag == "ObsGroundTag")
        {
            onBikeCollideGround(false);
        }
    }

    /// <summary>
    /// True only when both speed and spin are under 0.1.
    /// </summary>
    public bool isNotMoving()
    {
        return mRigidBody.velocity.magnitude < 0.1f && Mathf.Abs(mRigidBody.angularVelocity) < 0.1f;
    }

    /// <summary>
    /// Chooses the engine sound from the current state: brake, slip or looping move. Without a
    /// driver, and with no sound change requested, the current sound is left as is.
    /// </summary>
    public void setBikeSoundWithMoveStatus()
    {
        if(hasDriver)
        {
            if(isBraking)
            {
                // The brake sound needs the bike on the ground with the wheel still turning faster
                // than 1 while the game is playing.
                if(isOnGround && curWheelSpeedNeg > 1f && GameDataManager.Instance.mMyGameManager.curGameStatus == GameStatus.playing)
                {
                    playSoundEffectOfType(SoundType.bikeBrake);
                }
            }
            else
            {
                if(isSlipping)
                {
                    playSoundEffectOfType(SoundType.bikeSlip);
                }
                else
                {
                    if(hasDriver && canBeControlled)
                    {
                        playSoundEffectOfType(SoundType.bikeMove, true);
                        // Pitch target grows with input and speed-up: with a base of 0.4, full
                        // input and a speed-up of 0.5, it is 0.4 × 2.5 = 1.0.
                        float tmpTargetPitch = initMoveSoundPitch * (1 + mMoveInputValue + curBaseMoveSpeedUpFac);
                        
                        // The velocity starts at 0 on every call, so each call moves the pitch
                        // only a short step toward the target and the change eases in over many
                        // steps.
                        float velocity = 0;
                        moveSoundPitch = Mathf.SmoothDamp(moveSoundPitch,
                            tmpTargetPitch, ref velocity, 0.3f);
                        setSoundPitch(moveSoundPitch);
                    }
                }
            }
        }
    }

    public void playSoundEffect(string soundFileName, bool needLoop = false, bool isOneShot = false)
    {
        // Nothing plays while sound is turned off in the game data.
        if(!GameDataManager.Instance.getSoundStatus())
        {
            return;
        }
        AudioClip tmpClip = GameDataManager.Instance.mMySoundManager.getOneAudioClipIfNeeded(soundFileName, true);
        if(tmpClip != null)
        {

            // A normal play replaces the clip and restarts the source; a one-shot plays on top of
            // whatever clip is running.
            if(!isOneShot)
            {
                mAudioSource.clip = tmpClip;
                mAudioSource.loop = needLoop;
                mAudioSource.Stop();
                mAudioSource.Play();
            }
            else
            {
                mAudioSource.PlayOneShot(tmpClip);
            }
        }
        
    }

    public void playSoundEffectOfType(SoundType tmpType, bool needLoop = false, bool isOneShot = false)
    {
        // Asking again for the current type is ignored unless it is one-shot, and one-shots never
        // change curSoundType.
        if (curSoundType == tmpType && !isOneShot)
        {
            return;
        }
        else if (!isOneShot)
        {
            curSoundType = tmpType;
        }

        string tmpSoundFileName = null;
        // The move sound's clip set depends on bikeType: 0 uses bikeMove and 1 uses bikeMove2.
        if(tmpType == SoundType.bikeMove)
        {
            if(bikeType == 0)
            {
                tmpSoundFileName = GameDataManager.Instance.mMySoundManager.getOneRandomSoundName(SoundType.bikeMove);
            }
            else if(bikeType == 1)
            {
                tmpSoundFileName = GameDataManager.Instance.mMySoundManager.getOneRandomSoundName(SoundType.bikeMove2);
            }
        }
        else
        {
            tmpSoundFileName = GameDataManager.Instance.mMySoundManager.getOneRandomSoundName(tmpType);
            // Every sound other than the move sound plays at pitch 1, so a raised engine pitch
            // does not carry over to it.
            setSoundPitch(1f);
        }
        playSoundEffect(tmpSoundFileName, needLoop, isOneShot);
    }

    public void stopPlaySound()
    {
        // Clearing the type lets the next request of any type play, even one that matches the
        // sound just stopped.
        curSoundType = SoundType.none;
        mAudioSource.Stop();
    }

    public void setSoundPitch(float tmpValue)
    {
        mAudioSource.pitch = tmpValue;
    }

}
