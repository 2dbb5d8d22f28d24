/*
 * Tells a delegate when objects tagged as bike wheels start and stop touching this 2D trigger.
 * Each OnTriggerStay2D call for such a collider stores or refreshes a ColliInfo keyed by instance
 * ID, calls onStartColli and resets that entry's countdown to 3. Update decrements every positive
 * countdown, and an entry that reaches zero gets onEndColli and is dropped. Setup creates the
 * delegate reference, table and list that both paths use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiColliStayCheck : MonoBehaviour
{
    /// <summary>
    /// Set only by Setup, and receives both start and end notifications.
    /// </summary>
    private MultiColliStayCheckDelegate theDel; /* 碰撞检测代理 */
    /// <summary>
    /// Maps a collider's instance ID (int) to its ColliInfo, so one wheel has one entry however
    /// many stay events arrive.
    /// </summary>
    private Hashtable colliInfoDict; /* 碰撞信息列表 */
    /// <summary>
    /// Keys that expire are gathered here while the table is being enumerated, and removed
    /// afterwards. Removing entries from a Hashtable during enumeration makes the enumerator throw.
    /// </summary>
    private List<int> itemKeyToRemoveArray; /* 需要移除的碰撞信息 */

    void Start()
    {
    }

    void Update()
    {
        IDictionaryEnumerator dictItem = colliInfoDict.GetEnumerator();
        while (dictItem.MoveNext()) 
        {
            int key = (int)dictItem.Entry.Key;
            ColliInfo info = (ColliInfo)dictItem.Entry.Value;
            // Example: a stay sets the counter to 3. With no further stays, three Updates take it
            // 3→2→1→0, and the third one queues the key.
            if (info.stayCounter > 0) 
            {
                info.stayCounter--;
                if (info.stayCounter <= 0) {
                    itemKeyToRemoveArray.Add(key);
                }
            }
        }

        int itemCount = itemKeyToRemoveArray.Count;
        for (int i = 0; i < itemCount; i++) 
        {
            int key = itemKeyToRemoveArray[i];
            ColliInfo info = (ColliInfo)colliInfoDict[key];
            // A destroyed GameObject compares equal to null in Unity, so onEndColli is skipped for
            // it, but its entry is still removed.
            if (info.tmpObj != null) {
                theDel.onEndColli(info.tmpObj);
            }
            colliInfoDict.Remove(key);
        }
        itemKeyToRemoveArray.Clear();
    }

    public void Setup(MultiColliStayCheckDelegate tmpDel) 
    {
        theDel = tmpDel;
        colliInfoDict = new Hashtable();
        itemKeyToRemoveArray = new List<int>();
    }

    void OnTriggerStay2D(Collider2D collision) 
    {
        if (collision.tag == "BikeWheel" || collision.tag == "BikeWheelRight") 
        {
            GameObject tmpObj = collision.gameObject;
            int objId = tmpObj.GetInstanceID();
            ColliInfo info = null;
            if (colliInfoDict.Contains(objId)) {
                info = (ColliInfo)colliInfoDict[objId];
            }else {
                info = new ColliInfo();
                info.objId = objId;
                info.tmpObj = tmpObj;
                colliInfoDict.Add(objId, info);
            }
            // Fires on every stay callback, not only on first contact, so the delegate must
            // tolerate repeated calls.
            theDel.onStartColli(info.tmpObj);
            info.stayCounter = 3;
        }
    }
}
