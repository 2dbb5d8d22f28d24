/*
 * Makes a display rig follow a logic rig by copying world positions and rotations each frame. Each
 * display part keeps its own starting z for depth, and a shared deltaPos offset is added. A root
 * pair syncs all descendants by index, and a separate pair of arrays syncs a chosen index range,
 * with an optional per-index tag.
 */
using System.Collections.Generic;
using UnityEngine;


//这个脚本的设计思路是制作两套角色(逻辑/显示)，显示角色的transform跟随逻辑角色同步
public class SyncDisplayWithLogicTransform : MonoBehaviour
{
    public GameObject displayTransRoot;
    public GameObject logicTransRoot;

    private Transform[] displayTransChildrenArray;
    private Transform[] logicTransChildrenArray;
    /// <summary>
    /// Starting local z of each display descendant, captured in setSyncTransRoot and reused every
    /// frame.
    /// </summary>
    private List<float> origZListForTransChildren = new List<float>();

    public Transform[] displayTransArray;
    public Transform[] logicTransArray;
    /// <summary>
    /// An empty syncTagArray means every index syncs both position and rotation; otherwise it is
    /// indexed by the same i as the transform arrays.
    /// </summary>
    public int[] syncTagArray;  //0-位置与rotation都sync，1-仅位置sync，2-仅rotation sync

    /// <summary>
    /// -1 means the whole range, from 0 up to the shorter array's length minus 1.
    /// </summary>
    public int startSyncTransIndex = -1;
    public int endSyncTransIndex = -1;

    [HideInInspector]
    public Vector3 deltaPos = Vector3.zero;

    /// <summary>
    /// Holds one starting z per synced index, stored from position 0, so entry i - start belongs to
    /// transform i.
    /// </summary>
    private List<float> origZList;

    public void setSyncTransRoot(GameObject tmpDisRoot, GameObject tmpLogicRoot)
    {
        displayTransRoot = tmpDisRoot;
        // Display and logic descendants are paired by index, so both rigs need the same hierarchy
        // shape and order.
        displayTransChildrenArray = MyExtMethod.GetComponentsInRealChildren<Transform>(displayTransRoot);
        logicTransRoot = tmpLogicRoot;
        logicTransChildrenArray = MyExtMethod.GetComponentsInRealChildren<Transform>(logicTransRoot);

        //init origZListForTransChildren
        origZListForTransChildren.Clear();
        for (int i = 0; i < displayTransChildrenArray.Length; i++)
        {
            float tmpOrigZ = displayTransChildrenArray[i].localPosition.z;
            origZListForTransChildren.Add(tmpOrigZ);
        }
    }

    // Use this for initialization
    void Start()
    {
        if(displayTransRoot)
        {
            setSyncTransRoot(displayTransRoot, logicTransRoot);
        }

        origZList = new List<float>();

        int tmpMinCount = Mathf.Min(displayTransArray.Length, logicTransArray.Length);
        int tmpStart = 0;
        int tmpEnd = tmpMinCount - 1;
        if (startSyncTransIndex != -1)
        {
            tmpStart = startSyncTransIndex;
        }
        if (endSyncTransIndex != -1)
        {
            tmpEnd = endSyncTransIndex;
        }
        // With start 2 and end 4, three z values are stored and later read at 0, 1 and 2.
        for (int i = tmpStart; i <= tmpEnd; i++)
        {
            float tmpOrigZ = displayTransArray[i].localPosition.z;
            origZList.Add(tmpOrigZ);
        }
    }

    private void updateTransForRootChildren()
    {
        if (displayTransRoot)
        {
            for (int i = 0; i < displayTransChildrenArray.Length; i++)
            {
                float tmpOrigZ = origZListForTransChildren[i];
                Vector3 tmpV3 = logicTransChildrenArray[i].position;
                tmpV3.z = tmpOrigZ;
                // Because z is overwritten before deltaPos is added, deltaPos.z still shifts depth
                // while the logic rig's z is ignored.
                tmpV3 += deltaPos;
                displayTransChildrenArray[i].position = tmpV3;
                displayTransChildrenArray[i].rotation = logicTransChildrenArray[i].rotation;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Root descendants are synced before the indexed range, so a transform in both sets ends
        // with the range's values.
        updateTransForRootChildren();

        int tmpMinCount = Mathf.Min(displayTransArray.Length, logicTransArray.Length);
        int tmpStart = 0;
        int tmpEnd = tmpMinCount - 1;
        if (startSyncTransIndex != -1)
        {
            tmpStart = startSyncTransIndex;
        }
        if (endSyncTransIndex != -1)
        {
            tmpEnd = endSyncTransIndex;
        }
        for (int i = tmpStart; i <= tmpEnd; i++)
        {
            float tmpOrigZ = origZList[i - tmpStart];
            Vector3 tmpV3  = logicTransArray[i].position;
            tmpV3.z = tmpOrigZ;
            tmpV3 += deltaPos;
            if (syncTagArray.Length == 0
                || syncTagArray[i] == 0 || syncTagArray[i] == 1)
            {
                displayTransArray[i].position = tmpV3;
            }
            //把对应的世界坐标的rotation赋给
            if (syncTagArray.Length == 0
                || syncTagArray[i] == 0 || syncTagArray[i] == 2)
            {
                displayTransArray[i].rotation = logicTransArray[i].rotation;
            }
        }
    }

    private void Update2()  //未对deltaPos作分离处理，因为不知道怎样算是对需要这样做的表达
    {
        int tmpMinCount = Mathf.Min(displayTransArray.Length, logicTransArray.Length);
        int tmpStart = 0;
        int tmpEnd = tmpMinCount - 1;
        if (startSyncTransIndex != -1)
        {
            tmpStart = startSyncTransIndex;
        }
        if (endSyncTransIndex != -1)
        {
            tmpEnd = endSyncTransIndex;
        }
        for (int i = tmpStart; i <= tmpEnd; i++)
        {
            float tmpOrigZ = origZList[i - tmpStart];
            Vector3 tmpV3 = logicTransArray[i].localPosition;
            tmpV3.z = tmpOrigZ;
            tmpV3 += deltaPos;
            if (syncTagArray.Length == 0
                || syncTagArray[i] == 0 || syncTagArray[i] == 1)
            {
                displayTransArray[i].localPosition = tmpV3;
            }
            //把对应的世界坐标的rotation赋给
            if (syncTagArray.Length == 0
                || syncTagArray[i] == 0 || syncTagArray[i] == 2)
            {
                displayTransArray[i].localRotation = logicTransArray[i].localRotation;
            }
        }
    }
}
