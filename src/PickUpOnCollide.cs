using UnityEngine;

/// <summary>
/// A gold coin, time clock or nitro pack: taken by a bike on the same lane, it shows its reward
/// and is gone.
/// </summary>
public class PickUpOnCollide : MonoBehaviour
{
    public RewardType rewardType;
    public int rewardValue;

    private TrackMove mTrackMove;

    void Start()
    {
        mTrackMove = GetComponent<TrackMove>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        DisplayObjCollisionCheck tmpCC = collision.GetComponent<DisplayObjCollisionCheck>();
        if (tmpCC != null && tmpCC.getCurTrack() == mTrackMove.getCurTrack())
        {
            bool isPicked = false;
            if (rewardType == RewardType.gold)
            {
                isPicked = tmpCC.onCollideWithGoldCoin(rewardValue);
            }
            else if (rewardType == RewardType.time)
            {
                isPicked = tmpCC.onCollideWithTimeClock(rewardValue);
            }
            else if (rewardType == RewardType.power)
            {
                isPicked = tmpCC.onCollideWithNitroPack(rewardValue);
            }

            if (isPicked)
            {
                EventCenter.Broadcast<int, string, Vector3>(EventType.showPickUpRewardInfo, (int)rewardType, "+" + rewardValue, transform.position);
                Destroy(gameObject);
            }
        }
    }
}
