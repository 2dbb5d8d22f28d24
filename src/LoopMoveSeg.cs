/*
 * Scrolls a ring of ground segments that follows a reference transform, usually the main role
 * taken from MapManager. Each physics step shifts every segment by part of the reference's
 * movement. Once the leftmost segment falls more than 60 units behind the reference, it moves to
 * just past the rightmost one, and the list stays ordered from left to right.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoopMoveSeg : MonoBehaviour
{

    /// <summary>
    /// At 1 the segments keep their world position; at 0.5 they follow half of the reference's
    /// movement, so they seem to pass at half speed.
    /// </summary>
    public float moveRefSpeedScale = 1;
    private Transform refTrans;


    private int maxRoadSegNum = 10;
    private float roadSegLength = 12.6f;
    private float roadStartX = -10;

    public GameObject[] roadSegPrefabArray;

    private List<GameObject> roadSegArray;
    private int curRoadSegIndex;
    private float lastRefX;

    // Use this for initialization
    void Start()
    {
        var mapMgr = GetComponent<MapManager>();

        if (mapMgr)
        {
            refTrans = mapMgr.mainRoleTrans;
        }



        curRoadSegIndex = maxRoadSegNum - 1;

        roadSegArray = new List<GameObject>();//记录管道地面 就那样 一层层的向右 生成地面 


        for (int i = 0; i < maxRoadSegNum; i++)
        {
            int randomIndex = Random.Range(0, roadSegPrefabArray.Length);
            GameObject tmpObj = GameObject.Instantiate(roadSegPrefabArray[randomIndex]);
            var tmpPos = tmpObj.transform.position;
            // Segments sit 12.6 apart starting at −10, so segment 3 is at 27.8.
            tmpPos.x = i * roadSegLength + roadStartX;
            tmpObj.transform.position = tmpPos;

            tmpObj.transform.parent = gameObject.transform;

            roadSegArray.Add(tmpObj);
        }



        // Taken after the build, so the first physics step measures movement from this point.
        lastRefX = refTrans.position.x;

    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {//判断最左侧节目是否已经推到右侧 如果已经达到 则放置 地图 
        var delta = refTrans.position.x - lastRefX; 
        lastRefX = refTrans.position.x;
        float segDeltaX = delta * (1 - moveRefSpeedScale);
        
        for (int i = 0; i < maxRoadSegNum; i++)
        {
            GameObject tmpObj = roadSegArray[i];

            var tmpPos = tmpObj.transform.position;
            tmpPos.x += segDeltaX;
            tmpObj.transform.position = tmpPos;
        }


        GameObject firstObj = roadSegArray[0];
        // At most one segment is recycled per step; its new spot is the last segment's x plus one
        // segment length.
        if (checkIfOneGameObjectIsOutOfView(firstObj))
        {
            var tmpPos = roadSegArray[maxRoadSegNum - 1].transform.position;
            tmpPos.x += roadSegLength;

            firstObj.transform.position = tmpPos;

            // Moving it to the end keeps index 0 the leftmost and the last index the rightmost.
            roadSegArray.RemoveAt(0);

            roadSegArray.Add(firstObj);
        }

    }


    private bool checkIfOneGameObjectIsOutOfView(GameObject tmpObj)
    {
        bool isOut = false;
        var tmpPos = tmpObj.transform.position;
        if (refTrans.position.x - tmpPos.x > 60)
        {
            isOut = true;
        }
        return isOut;
    }
}
