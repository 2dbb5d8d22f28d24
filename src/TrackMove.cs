/*
 * Moves an object between lanes by adding a per-lane offset to where it is drawn. The offset goes
 * either straight to the transform, remembering what was added so logicPos can take it off again,
 * or to a SyncDisplayWithLogicTransform on the same object. A lane change either jumps or, with
 * useSmoothChange, blends the offset over changeTrackDuration in Update; both paths end in
 * finishChangeTrack, which fires the caller's callback.
 */
using System;
using UnityEngine;

/// <summary>
/// The lane (1 to 4) of a bike, a rider or a ground item. Physics stays on one plane; a lane only
/// offsets what is drawn: each lane up is trackDeltaY higher and trackDeltaY * yToZScale further
/// back, so upper lanes sort behind lower ones.
/// </summary>
public class TrackMove : MonoBehaviour
{
    public int startTrack = 1;

    [HideInInspector]
    public bool useSmoothChange = false;

    [HideInInspector]
    public Vector3 curDeltaPos = Vector3.zero;

    private int maxTrackNum = 4;
    private float trackDeltaY = 0.5f;
    private float changeTrackDuration = 0.2f;

    private int curTrack;
    private bool hasSetup = false;
    private bool isChangingTrack = false;
    private float changeTrackTime;
    private Vector3 changeStartDeltaPos;
    private Vector3 appliedDeltaPos = Vector3.zero;
    private Action<int> changeTrackDone;
    private SyncDisplayWithLogicTransform mSyncDisplayWithLogicTransform;

    /// <summary>
    /// The position without the lane offset.
    /// </summary>
    public Vector3 logicPos
    {
        // With a SyncDisplayWithLogicTransform, appliedDeltaPos stays zero, so this is just
        // transform.position.
        get { return transform.position - appliedDeltaPos; }
    }

    void Start()
    {
        if (!hasSetup)
        {
            Setup();
        }
    }

    void Update()
    {
        if (isChangingTrack)
        {
            changeTrackTime += Time.deltaTime;
            if (changeTrackTime >= changeTrackDuration)
            {
                finishChangeTrack();
            }
            else
            {
                // E.g. at 0.1 s of 0.2 s the offset is halfway from where the change began to the
                // new lane's; Time.deltaTime is scaled, so timeScale 0 holds the change.
                curDeltaPos = Vector3.Lerp(changeStartDeltaPos, getDeltaPosOfTrack(curTrack), changeTrackTime / changeTrackDuration);
                syncTransPosWithTrack();
            }
        }
    }

    public void Setup()
    {
        hasSetup = true;
        mSyncDisplayWithLogicTransform = GetComponent<SyncDisplayWithLogicTransform>();
        setCurTrack(startTrack);
        syncTransPosWithTrack();
    }

    private Vector3 getDeltaPosOfTrack(int tmpTrack)
    {
        float tmpY = (tmpTrack - 1) * trackDeltaY;
        // Lane 3: y = 2 * 0.5 = 1, z = 1 * yToZScale.
        return new Vector3(0, tmpY, tmpY * GameDataManager.yToZScale);
    }

    public int getCurTrack()
    {
        return curTrack;
    }

    public void setCurTrack(int tmpTrack)
    {
        // Sets the offset without moving anything; syncTransPosWithTrack must follow, as Setup
        // does.
        curTrack = tmpTrack;
        curDeltaPos = getDeltaPosOfTrack(curTrack);
    }

    public void setDeltaPosAndSync(Vector3 tmpDeltaPos)
    {
        curDeltaPos = tmpDeltaPos;
        syncTransPosWithTrack();
    }

    public void syncTransPosWithTrack()
    {
        if (mSyncDisplayWithLogicTransform)
        {
            mSyncDisplayWithLogicTransform.deltaPos = curDeltaPos;
        }
        else
        {
            // Only the change since the last sync is added, because logicPos takes off the offset
            // applied before.
            transform.position = logicPos + curDeltaPos;
            appliedDeltaPos = curDeltaPos;
        }
    }

    public bool changeTrackUpIfPossible(Action<int> done)
    {
        return changeTrackIfPossible(1, done);
    }

    public bool changeTrackDownIfPossible(Action<int> done)
    {
        return changeTrackIfPossible(-1, done);
    }

    private bool changeTrackIfPossible(int tmpDir, Action<int> done)
    {
        int tmpTrack = curTrack + tmpDir;
        if (isChangingTrack || tmpTrack < 1 || tmpTrack > maxTrackNum)
        {
            return false;
        }

        // curTrack takes the new lane before the move is drawn, so getCurTrack already reports it
        // during a smooth change; a refused request changes nothing.
        curTrack = tmpTrack;
        changeTrackDone = done;
        if (useSmoothChange)
        {
            isChangingTrack = true;
            changeTrackTime = 0;
            changeStartDeltaPos = curDeltaPos;
        }
        else
        {
            finishChangeTrack();
        }
        return true;
    }

    private void finishChangeTrack()
    {
        isChangingTrack = false;
        curDeltaPos = getDeltaPosOfTrack(curTrack);
        syncTransPosWithTrack();

        Action<int> tmpDone = changeTrackDone;
        // Cleared before the call, so the callback can start another change with its own callback
        // without it being wiped.
        changeTrackDone = null;
        if (tmpDone != null)
        {
            tmpDone(curTrack);
        }
    }

    public bool getIsChangingTrack()
    {
        return isChangingTrack;
    }

    public void stopChangeTrack()
    {
        if (isChangingTrack)
        {
            finishChangeTrack();
        }
    }
}
