/*
 * Shows the rider's sprite and animations. It turns RoleCtrl state changes into Animator integer
 * parameters and keeps draw order in step with depth. Each frame it derives sprite sorting order
 * from position z and spreads consecutive orders over the visible ragdoll parts. Setup must run
 * before Update, which reads mSpriteRenderer.
 */
using UnityEngine;

public class RoleDisplay : MonoBehaviour
{
    /// <summary>
    /// Display ragdoll assigned by RoleCtrl before Setup; its SpriteRenderers are collected once
    /// there.
    /// </summary>
    public GameObject ragdollObj;
    private SpriteRenderer[] ragdollPartSRArray;

    [HideInInspector]
    public SpriteRenderer mSpriteRenderer;
    private Animator mAnimator;
    
    
    [HideInInspector]
    public RoleCtrl mRoleCtrl;

    
    
    // Use this for initialization
    void Start()
    {
        
	}
	
	// Update is called once per frame
	void Update()
    {
        // The sorting order is the negated z truncated toward zero, e.g. z = -3.7 gives 3, so
        // objects closer to the camera draw on top.
        int tmpOrder = (int)(-transform.position.z);
        mSpriteRenderer.sortingOrder = tmpOrder;
        if (ragdollObj && ragdollObj.activeInHierarchy == true)
        {
            updateSortingOrderOfRagdoll(tmpOrder);
        }
    }

    public void Setup()
    {
        mSpriteRenderer = GetComponent<SpriteRenderer>();
        mAnimator = GetComponent<Animator>();
        if (ragdollObj)
        {
            ragdollPartSRArray = ragdollObj.GetComponentsInChildren<SpriteRenderer>();
        }
    }


    private void updateSortingOrderOfRagdoll(int baseValue)
    {
        for (int i = 0; i < ragdollPartSRArray.Length; i++)
        {
            // Parts get consecutive orders from the base, in the order GetComponentsInChildren
            // returned them, so their stacking within the ragdoll stays fixed.
            ragdollPartSRArray[i].sortingOrder = baseValue + i;
        }
    }

    private void setSortingOrderWithPosZ(SpriteRenderer tmpSR, GameObject tmpObj, int deltaValue = 0)
    {
        float tmpOrder = -tmpObj.transform.position.z;
        tmpSR.sortingOrder = (int)tmpOrder + deltaValue;
    }


    public void setRagdollActive(bool isActive)
    {
        ragdollObj.SetActive(isActive);
        // The single sprite and the ragdoll are shown one at a time.
        mSpriteRenderer.enabled = !isActive;
    }



    /// <summary>
    /// roleStatus values used here are 0 ride, 1 drop, 2 lying, 3 stand up, 4 stand, 5 run, 6 get
    /// on bike, 7 slip.
    /// </summary>
    private void setAnimRoleStatus(int tmpStatus)
    {
        mAnimator.SetInteger("roleStatus", tmpStatus);
    }

    public void showRoleDropFromBikeAnim()
    {
        setAnimRoleStatus(1);
    }

    public void showDriveAnim(int ridePose)
    {
        setAnimRoleStatus(0);
        mAnimator.SetInteger("ridePose", ridePose);
        // Poses 0 and 1 also jump straight to their riding state; other poses only set the
        // parameters.
        if(ridePose == 0)
        {
            mAnimator.Play("role1Riding");
        }
        else if(ridePose == 1)
        {
            mAnimator.Play("role1Riding2");
        }
    }


    public void showLyingDownAnim(bool isFaceUp)
    {
        setAnimRoleStatus(2);
        if (isFaceUp)
        {
            // roleSubStatus 0 is face up and 1 is face down, read together with roleStatus 2.
            mAnimator.SetInteger("roleSubStatus", 0);
        }
        else
        {
            mAnimator.SetInteger("roleSubStatus", 1);
        }
    }


    public void showStandUpAnim()
    {
        setAnimRoleStatus(3);
    }
    public void showStandUpAnimFinished()//被anim事件调用
    {
        mRoleCtrl.onRoleStandUpFinished();
    }

    public void showStandAnim()
    {
        setAnimRoleStatus(4);
    }
    public void showRunAnim()
    {
        setAnimRoleStatus(5);
    }
    public void showGetOnBikeAnim()
    {
        setAnimRoleStatus(6);
    }
    public void showGetOnBikeAnimFinished()
    {
        mRoleCtrl.onRoleStandUpFinished();
    }

    public void showSlipAnim()
    {
        setAnimRoleStatus(7);
    }



    public void showLeanForwardAnim()
    {
        
    }
    public void stopLeanForwardAnim()
    {
        
    }

    public void setDirection(bool isRight)
    {
        Vector3 oldScale = transform.localScale;
        if (isRight)
        {
            // Facing is set by the sign of the x scale, and any other x magnitude is replaced by
            // 1.
            oldScale.x = 1;
        }
        else
        {
            oldScale.x = -1;
        }
        transform.localScale = oldScale;
    }
}
