/*
 * Reports whether this body has recently touched an object whose tag is in objToCheckTagArray. It
 * uses a countdown that each contact refreshes and each frame decrements.
 */
using UnityEngine;

public class CollisionStayCheck : MonoBehaviour
{
    public string[] objToCheckTagArray;

    public int stayFrameCount;

    public int initStayFrameCount = 3;
    private int collisionStayCounter;
    void Start()
    {
    }

    public bool getIsCollisionStay()
    {
        // With initStayFrameCount 3 and stayFrameCount 0 this stays true for up to three frames
        // after the last contact; if stayFrameCount is 3 or more it is never true.
        return collisionStayCounter > stayFrameCount;
    }

    // Update is called once per frame
    void Update()
    {
        if (collisionStayCounter > 0)
        {
            collisionStayCounter--;
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        for (int i = 0; i < objToCheckTagArray.Length; i++)
        {
            if(collision.collider.gameObject.tag == objToCheckTagArray[i])
            {
                collisionStayCounter = initStayFrameCount;
                break;
            }
        }
    }
}
