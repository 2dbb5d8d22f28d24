/*
 * A trap that makes a rider slip when it overlaps a DisplayObjCollisionCheck on the same track as
 * this object's TrackMove.
 */
using UnityEngine;

public class SlipOnCollide : MonoBehaviour
{
    private TrackMove mTrackMove;

    public bool destroyWhenCollide = false;

    // Use this for initialization
    void Start()
    {
        mTrackMove = GetComponent<TrackMove>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Runs on every physics step of the overlap, so onCollideWithSlipObj can fire repeatedly
    /// unless destroyWhenCollide removes the trap on the first hit.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        DisplayObjCollisionCheck tmpCC = collision.GetComponent<DisplayObjCollisionCheck>();
        if (tmpCC != null && tmpCC.getCurTrack() == mTrackMove.getCurTrack())//只会对相同track的车产生效果
        {
            tmpCC.onCollideWithSlipObj();
            if (destroyWhenCollide == true)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
