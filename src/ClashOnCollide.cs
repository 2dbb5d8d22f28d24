/*
 * Handles this collider hitting a bike's display collider on the same track. When mBikeMovement is
 * set, it resolves a bike-to-bike clash that knocks the other bike, shows a hit effect and rewards
 * this bike; otherwise it acts as a plain obstacle. In either case it can destroy itself
 * afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClashOnCollide : MonoBehaviour
{
    public TrackMove mTrackMove;

    public bool destroyWhenCollide;

    public BikeMovement mBikeMovement;

    void Start()
    {
        // Falls back to a TrackMove on the same object; if there is none, every trigger is
        // ignored.
        if(mTrackMove==null)
        {
            mTrackMove = GetComponent<TrackMove>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        DisplayObjCollisionCheck displayObjCollisionCheck = collision.GetComponent<DisplayObjCollisionCheck>();
        if (displayObjCollisionCheck && mTrackMove && displayObjCollisionCheck.getCurTrack() == mTrackMove.getCurTrack())
        {
            if (mBikeMovement)
            {
                // A clash counts only when both bikes carry a driver and neither is invincible;
                // otherwise nothing happens to either bike.
                if (mBikeMovement.hasDriver 
                    && !mBikeMovement.mPlayerCtrl.isInvincible()
                    && displayObjCollisionCheck.mBikeMovement.hasDriver
                    && !displayObjCollisionCheck.mBikeMovement.mPlayerCtrl.isInvincible())
                {
                    displayObjCollisionCheck.onCollideWithClashObj(true);
                    showClashEffect();
                    // The nitro and bonus go to this bike, the one doing the ramming, while the
                    // hit bike receives onWheelClash(true).
                    mBikeMovement.mNitrogen.addPercent(GameDataManager.Instance.mMyGameConfig.nitroAddWhenHitNPC);
                    if (mBikeMovement.mPlayerCtrl.isMainRole)
                    {
                        GameDataManager.Instance.mMyGameManager.showBonusRewardInfo(1, BonusInfoType.hitNpc, BonusInfoStatus.earned);
                    }
                }
            }
            else
            {
                // Static obstacles clash with no driver or invincibility check.
                displayObjCollisionCheck.onCollideWithClashObj(false);
            }

            // Runs whenever the track check passes, even when the bike clash conditions failed.
            if(destroyWhenCollide)
            {
                Destroy(gameObject);
            }
        }
    }


    private void showClashEffect()
    {
        // The prefab is loaded on every hit and parented to this object's parent; the copy is
        // removed one second later by a coroutine on this component.
        GameObject tmpResource = Resources.Load<GameObject>("prefabs/hitEffect");
        if (tmpResource)
        {
            GameObject tmpEffectObj = Instantiate(tmpResource, transform.parent);
            tmpEffectObj.transform.position = transform.position;
            StartCoroutine(destroyWithDelay(1f, tmpEffectObj));
        }
    }

    IEnumerator destroyWithDelay(float delay, GameObject tmpObj)
    {
        yield return new WaitForSeconds(delay);
        Destroy(tmpObj);
    }
}
