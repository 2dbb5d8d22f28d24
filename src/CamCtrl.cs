/*
 * Makes an orthographic camera follow the main role in FixedUpdate, keeping the role left of
 * centre and following vertically only once the role climbs above a height threshold. Each target
 * is first blended into smoothedTargetPos and then eased with SmoothDamp. A large horizontal gap
 * makes the camera snap instead of easing.
 */
using UnityEngine;

public class CamCtrl : MonoBehaviour
{
    public Transform mainRoleTrans;

    private Camera mCamera;
    private float mCameraSize;
    private float mScreenEdgeGap;
    private float mScreenEdgeGapY;

    private float smoothTime = 0.05f;
    private float tmpSpeed;

    private float maxCamSpeed = 100;

    float smoothTimeY = 0.3f;
    float maxCamSpeedY = 30;
    private float tmpSpeedY;

    private float maxCamPosY = 10.85f;

    private float initPosY;

    private Vector3 curSpeed = Vector3.zero;

    private float maxSmoothX;

    private Vector3 smoothedTargetPos;
    private bool hasInitSmoothedTargetPos;
    // Start is called before the first frame update
    void Start()
    {
        mCamera = GetComponent<Camera>();
        mCameraSize = mCamera.orthographicSize;
        // The horizontal lead is 60% of the half-width: with size 5 and a 16:9 aspect the camera
        // sits about 5.33 units ahead of the role.
        mScreenEdgeGap = mCameraSize * 0.6f * mCamera.aspect;
        mScreenEdgeGapY = -mCameraSize * 0.2f;
        initPosY = transform.position.y;

        // With maxCamSpeed 100 this is 3 units; a gap wider than this between the smoothed target
        // and the camera makes the camera snap.
        maxSmoothX = maxCamSpeed * 0.01f * 3;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FixedUpdate()
    {
        Vector3 targetPos = transform.position;
        targetPos.x = mainRoleTrans.position.x;
        targetPos.x += mScreenEdgeGap;

        // Below 6.5 the camera holds its start height, so small jumps do not move it vertically.
        if (mainRoleTrans.position.y > 6.5f)
        {
            targetPos.y = mainRoleTrans.position.y;
            targetPos.y += mScreenEdgeGapY;
        }
        else
        {
            targetPos.y = initPosY;
        }

        if (!hasInitSmoothedTargetPos)
        {
            smoothedTargetPos = targetPos;
            hasInitSmoothedTargetPos = true;
        }
        else
        {
            // Each step moves the blended target 30% of the way toward the new target.
            smoothedTargetPos = smoothedTargetPos * 0.7f + targetPos * 0.3f;
        }

        Vector3 tmpPos = transform.position;
        if (Mathf.Abs(smoothedTargetPos.x - transform.position.x) > maxSmoothX)
        {
            // Clearing the flag re-seeds the blend on the next step, so the stale smoothed target
            // does not pull the camera back after the snap.
            hasInitSmoothedTargetPos = false;
            tmpPos.x = targetPos.x;
        }
        else
        {
            tmpPos.x = Mathf.SmoothDamp(transform.position.x, smoothedTargetPos.x, ref tmpSpeed, smoothTime, maxCamSpeed);
        }
        tmpPos.y = Mathf.SmoothDamp(transform.position.y, smoothedTargetPos.y, ref tmpSpeedY, smoothTimeY, maxCamSpeedY);
        // Caps the camera height no matter how high the role goes.
        if (tmpPos.y > maxCamPosY)
        {
            tmpPos.y = maxCamPosY;
        }
        transform.position = tmpPos;
    }
}
