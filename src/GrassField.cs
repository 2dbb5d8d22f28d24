/*
 * Builds a strip of grass from randomly picked segment templates laid end to end, and stretches a
 * logic rectangle to cover the whole strip. myInit must run before Setup, because Setup relies on
 * the measured segment length and the TrackMove it caches. Start runs both with a default of 10
 * segments on track 1 unless Setup has already been called.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrassField : MonoBehaviour
{

    private float grassSegLength;


    private List<GameObject> segArray;
    public List<GameObject> segTemplateArray;
    public GameObject segSprite;//用于计算长度


    public GameObject logicRectObj;
    /// <summary>
    /// Set by Setup, so that an earlier Setup call stops Start from building a second default
    /// strip.
    /// </summary>
    private bool hasSetup;

    private TrackMove mTrackMove;

    private float curStartX;

    // Use this for initialization
    void Start()
    {
        if (!hasSetup)
        {//此时未初始化呢 
            myInit();
            Setup(10, 1);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }



    public void myInit()
    {
        var render = segSprite.GetComponent<SpriteRenderer>();
        // The world-space width of the reference sprite, used as the step between neighbouring
        // segments.
        grassSegLength = render.bounds.size.x;

        // The first template stands in as segment 0, so copies are placed to its right from this
        // x.
        curStartX = segTemplateArray[0].transform.localPosition.x;

        mTrackMove = GetComponent<TrackMove>();



    }

    public float getSegLength()
    {


        return grassSegLength;
    }


    public void Setup(int grassSegNum, int startTrack)
    {
        hasSetup = true;
        mTrackMove.startTrack = startTrack;

        var delta = logicRectObj.transform.localScale;
        delta.x *= grassSegNum;

        logicRectObj.transform.localScale = delta;

        delta = logicRectObj.transform.localPosition;
        // Scaling grows the rectangle around its centre, so moving it right by half the added
        // width keeps its left edge in place; with 10 segments of length 2 it moves right by 2 × 9
        // × 0.5 = 9.
        delta.x += grassSegLength * (grassSegNum - 1) * 0.5f;

        logicRectObj.transform.localPosition = delta;
        segArray = new List<GameObject>();

        //生成中间的格子 
        for (int i = 1; i < grassSegNum; i++)
        {
            GameObject templateObj = segTemplateArray[UnityEngine.Random.Range(0, segTemplateArray.Count)];
            GameObject newObj = Instantiate(templateObj);
            newObj.transform.parent = templateObj.transform.parent;

            var pos = templateObj.transform.localPosition;
            pos.x = curStartX + grassSegLength * i;


            newObj.transform.localPosition = pos;


        }

        // Runs last, after the strip and the track start are in place.
        mTrackMove.Setup();
    }



}
