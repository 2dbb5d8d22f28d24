/*
 * Places a shadow sprite on the ground under an object every frame. The shadow is a child instance
 * of the Shadow prefab. Its offset and base scale come from the chosen entry of configDataArray,
 * or from the inspector fields when the array is empty. Height above the ground shrinks the
 * shadow, and the ground slope just ahead sets its rotation.
 */
using System;
using UnityEngine;

/// <summary>
/// One offset-and-scale preset; ShadowEffect selects among these by index.
/// </summary>
[Serializable]
public class ShadowEffectConfigData
{
    public float deltaX;
    public float scaleX = 1.0f;
    public float scaleY = 1.0f;
    public float deltaY = 0.07f;
}

public class ShadowEffect : MonoBehaviour
{
    public ShadowEffectConfigData[] configDataArray;
    public int curUsingConfigDataIndex;

    public float scaleX = 1.0f;
    public float scaleY = 1.0f;
    public float deltaX;
    public float deltaY=0.07f;

    /// <summary>
    /// The values actually applied, copied by updateConfigData from either the inspector fields or
    /// the selected preset.
    /// </summary>
    private float mScaleX = 1.0f;
    private float mScaleY = 1.0f;
    private float mDeltaX;
    private float mDeltaY = 0.07f;

    private bool mIsEnable = true;

    public Transform objNeedCastShadowTrans;
    public TrackMove mTrackMove;
    public bool objIsForDisplay;

    private GameObject shadowObj;

    float origZ;
    // Start is called before the first frame update
    void Start()
    {
        string tmpStr = "Shadow";
        GameObject tmpResource = Resources.Load<GameObject>("prefabs/" + tmpStr);
        shadowObj = Instantiate(tmpResource, gameObject.transform);
        // The prefab's z is reapplied every frame, so only x and y follow the ground.
        origZ = shadowObj.transform.position.z;
        updateConfigData();
        Vector3 sizeDelta = shadowObj.transform.localScale;
        sizeDelta.x = mScaleX;
        sizeDelta.y = mScaleY;
        shadowObj.transform.localScale = sizeDelta;
    }

    // Update is called once per frame
    void Update()
    {
        
        // Keeps the instance's active state in line with mIsEnable, including changes made before
        // Start created it.
        if (shadowObj.activeInHierarchy != mIsEnable)
        {
            shadowObj.SetActive(mIsEnable);
        }

        if (!mIsEnable)
        {
            return;
        }

        Vector2 curPos = Vector2.zero;
        if (objIsForDisplay)
        {
            // Display objects use the logical position from TrackMove instead of their transform.
            curPos = mTrackMove.logicPos;
        }
        else
        {
            curPos = objNeedCastShadowTrans.position;
        }
        float deltaPosUnit = 0.05f;
        float curGroundHeight = GameDataManager.Instance.mMapManager.getGroundYAtPosX(curPos.x);
        float forwardHeigth = GameDataManager.Instance.mMapManager.getGroundYAtPosX(curPos.x + deltaPosUnit);
        // A height change above 1 over 0.05 units (a slope steeper than 20) is treated as flat, so
        // a sudden drop such as a ledge leaves the shadow level.
        if (Mathf.Abs(forwardHeigth - curGroundHeight)> 20 * deltaPosUnit)
        {
            forwardHeigth = curGroundHeight;
        }
        Vector3 tmpPos = shadowObj.transform.position;
        tmpPos.x = curPos.x + mDeltaX;
        tmpPos.y = curGroundHeight + mDeltaY;
        tmpPos.z = origZ;
        // Adds the track's offset for both display and non-display objects.
        tmpPos += mTrackMove.curDeltaPos;
        shadowObj.transform.position = tmpPos;

        float deltaHeight = objNeedCastShadowTrans.position.y - curGroundHeight;
        float minScale = 0.2f;
        // Linear shrink over 10 units of height: 5 units gives 0.6, 10 or more clamps to 0.2, and
        // below the ground the scale exceeds 1.
        float scaleSlow = 1.0f - (1.0f - minScale) * deltaHeight / 10f;
        if (scaleSlow < minScale)
        {
            scaleSlow = minScale;
        }
        Vector3 sizeDelta = shadowObj.transform.localScale;
        sizeDelta.x = mScaleX * scaleSlow;
        sizeDelta.y = mScaleY * scaleSlow;
        shadowObj.transform.localScale = sizeDelta;

        float curAngle = GameDataManager.Instance.mMapManager.getGroundAngle(curGroundHeight, forwardHeigth, deltaPosUnit);
        shadowObj.transform.rotation = Quaternion.Euler(0, 0, curAngle);
    }

    public void updateConfigData()
    {
        if (configDataArray.Length == 0)
        {
            mScaleX = scaleX;
            mScaleY = scaleY;
            mDeltaX = deltaX;
            mDeltaY = deltaY;
        }
        else
        {
            // When the array is not empty, the index must lie within it.
            var tmpData = configDataArray[curUsingConfigDataIndex];
            mScaleX = tmpData.scaleX;
            mScaleY = tmpData.scaleY;
            mDeltaX = tmpData.deltaX;
            mDeltaY = tmpData.deltaY;

        }

    }

    public void setCurUsingConfigData(int tmpIndex)
    {
        curUsingConfigDataIndex = tmpIndex;
        // The new scale takes effect on the next Update, which reapplies mScaleX and mScaleY.
        updateConfigData();
    }

    public void setEnableShadow(bool isEnable)
    {
        mIsEnable = isEnable;
        // Before Start the instance does not exist yet; Update applies the flag once it does.
        if (shadowObj)
        {
            shadowObj.SetActive(isEnable);
        }
    }

}
