/*
 * While something overlaps this trigger, tells its RoleCtrl on every physics step that something
 * is ahead on the role's own track. That is either a GroundItem with a TrackMove or a BikeWheel
 * with a ClashOnCollide.
 */
using UnityEngine;

public class DetectArea : MonoBehaviour
{
    public RoleCtrl mRoleCtrl;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Tags are compared as plain strings, and objects on other tracks or without the expected
        // component are ignored.
        if(collision.gameObject.tag=="GroundItem")
        {
            TrackMove tmpTrackMove = collision.GetComponent<TrackMove>();
            if(tmpTrackMove
                && mRoleCtrl.mTrackMove.getCurTrack() == tmpTrackMove.getCurTrack())
            {
                mRoleCtrl.onDetectGroundItem();
                return;
            }
        }else if (collision.gameObject.tag == "BikeWheel")
        {
            ClashOnCollide tmpClashOnCollide = collision.GetComponent<ClashOnCollide>();
            if (tmpClashOnCollide
                && mRoleCtrl.mTrackMove.getCurTrack() == tmpClashOnCollide.mTrackMove.getCurTrack())
            {
                // Bikes are reported through the same onDetectGroundItem call as ground items.
                mRoleCtrl.onDetectGroundItem();
            }
        }
    }

}
