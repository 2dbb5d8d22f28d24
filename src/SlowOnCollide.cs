/*
 * A slowing zone fed by MultiColliStayCheck. It reports start and end of contact with
 * DisplayObjCollisionCheck objects on its track, and the receiver applies or lifts the slowdown.
 */
using UnityEngine;

public class SlowOnCollide : MultiColliStayCheckDelegate
{
    /// <summary>
    /// Passed unchanged to onCollideWithSlowObj together with the object's name.
    /// </summary>
    public float slowPercent = 0.7f;

    public TrackMove mTrackMove;

    public bool destroyWhenCollide = false;

    public MultiColliStayCheck mMultiColliStayCheck;

    // Use this for initialization
    void Start()
    {
        // Registers this component as the delegate, so onStartColli and onEndColli receive contact
        // events.
        mMultiColliStayCheck.Setup(this);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        
    }

    public override void onStartColli(GameObject colliObj)
    {
        DisplayObjCollisionCheck tmpCC = colliObj.GetComponent<DisplayObjCollisionCheck>();
        if (tmpCC != null && tmpCC.getCurTrack() == mTrackMove.getCurTrack())//只会对相同track的车产生效果
        {
            tmpCC.onCollideWithSlowObj(colliObj.name, slowPercent);
            if (destroyWhenCollide == true)
            {
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// The end of contact is reported without the track check, so a rider that changed track while
    /// inside still gets onExitSlowObj under the same name.
    /// </summary>
    public override void onEndColli(GameObject colliObj)
    {
        DisplayObjCollisionCheck tmpCC = colliObj.GetComponent<DisplayObjCollisionCheck>();
        if (tmpCC)
        {
            tmpCC.onExitSlowObj(colliObj.name);
        }
    }
}
