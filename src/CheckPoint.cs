/*
 * Records the first main-role bike that enters this trigger as having passed the checkpoint, then
 * disables itself so later entries are ignored.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    [HideInInspector]
    public bool isEnabled = true;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void onPlayerReachCheckPoint(PlayerControl playerControl)
    {
        playerControl.onReachCheckPoint();
        isEnabled = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (isEnabled)
        {
            BikeMovement detectedBikeMovement = collision.GetComponent<BikeMovement>();
            if (detectedBikeMovement && detectedBikeMovement.mPlayerCtrl.isMainRole)
            {
                // The record is set before onReachCheckPoint runs, so the player's handler runs
                // with this checkpoint already stored as the last one passed.
                detectedBikeMovement.mPlayerCtrl.lastPassedCheckPoint = this;
                onPlayerReachCheckPoint(detectedBikeMovement.mPlayerCtrl);
            }
        }
    }
}
