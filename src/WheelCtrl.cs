/*
 * Wraps one wheel's body and collider for BikeMovement. It counts touching ground colliders,
 * reports each new ground contact, and lowers or restores the wheel's friction for slips. Setup
 * must run before the methods that use the body or collider, and mBikeMovement must be assigned
 * before any collision or resetTransform.
 */
using UnityEngine;

public class WheelCtrl : MonoBehaviour
{
    [HideInInspector]
    public BikeMovement mBikeMovement;

    public float wheelRadius = 0.22f;

    private Rigidbody2D mRigidbody2D;
    private Collider2D mCollider;
    private PhysicsMaterial2D mPhysicsMaterial;
    private float gripFriction;
    private Vector3 initRelativePos;
    private int groundContactCount = 0;

    /// <summary>
    /// The wheel gets its own copy of the physics material, so a slip takes the grip of this
    /// wheel only.
    /// </summary>
    public void Setup()
    {
        mRigidbody2D = GetComponent<Rigidbody2D>();
        mCollider = GetComponent<Collider2D>();

        // The collider must already have a material; its friction becomes gripFriction, the value
        // stopSlip returns to.
        PhysicsMaterial2D tmpMaterial = mCollider.sharedMaterial;
        mPhysicsMaterial = new PhysicsMaterial2D();
        mPhysicsMaterial.friction = tmpMaterial.friction;
        mPhysicsMaterial.bounciness = tmpMaterial.bounciness;
        mCollider.sharedMaterial = mPhysicsMaterial;
        gripFriction = mPhysicsMaterial.friction;
    }

    public void setInitRelativePos(Vector3 relativePos)
    {
        initRelativePos = relativePos;
    }

    public void resetTransform(Vector3 center)
    {
        transform.position = center;
        transform.rotation = mBikeMovement.transform.rotation;
        // Velocity and spin are cleared so the wheel does not carry old motion into the reset
        // pose.
        mRigidbody2D.velocity = Vector2.zero;
        mRigidbody2D.angularVelocity = 0;
    }

    public bool getIsOnGround()
    {
        return groundContactCount > 0;
    }

    public bool isRunning()
    {
        // angularVelocity is in degrees per second, so more than one degree per second either way
        // counts as turning.
        return Mathf.Abs(mRigidbody2D.angularVelocity) > 1f;
    }

    public void setEnableCollide(bool isEnable)
    {
        mCollider.enabled = isEnable;
        if (!isEnable)
        {
            // The count restarts at zero while collisions are off; the guard in OnCollisionExit2D
            // keeps later exits from taking it below zero.
            groundContactCount = 0;
        }
    }

    public void Slip()
    {
        setFriction(0);
    }

    public void stopSlip()
    {
        setFriction(gripFriction);
    }

    private void setFriction(float tmpFriction)
    {
        mPhysicsMaterial.friction = tmpFriction;
        mCollider.sharedMaterial = mPhysicsMaterial;
    }

    private bool isGround(Collision2D collision)
    {
        string tmpTag = collision.collider.gameObject.tag;
        return tmpTag == "GroundTag" || tmpTag == "ObsGroundTag";
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (isGround(collision))
        {
            // Counted per touching collider, so the wheel stays on ground until every ground
            // contact has ended.
            groundContactCount++;
            mBikeMovement.onWheelCollideGround(collision.collider.gameObject.tag == "ObsGroundTag");
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (isGround(collision) && groundContactCount > 0)
        {
            groundContactCount--;
        }
    }
}
