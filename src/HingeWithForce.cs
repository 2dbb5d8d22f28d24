/*
 * Keeps a HingeJoint2D and a RelativeJoint2D on the same object attached to one shared rigidbody.
 * myInit caches both joints and must run before setConnectedRigidbody.
 */
using UnityEngine;

public class HingeWithForce : MonoBehaviour
{
    private HingeJoint2D mHingeJoint2D;
    private RelativeJoint2D mRelativeJoint2D;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void myInit()
    {
        mHingeJoint2D = GetComponent<HingeJoint2D>();
        mRelativeJoint2D = GetComponent<RelativeJoint2D>();
    }

    public void setConnectedRigidbody(Rigidbody2D rigidbody2D)
    {
        mHingeJoint2D.connectedBody = rigidbody2D;
        mRelativeJoint2D.connectedBody = rigidbody2D;
    }
}
