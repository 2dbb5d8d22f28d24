using UnityEngine;

public class RagDollCtrl : MonoBehaviour
{

    

    /// <summary>
    /// Settings for each joint of the ragdoll.
    /// </summary>
    public HingeWithForce[] mHingeWithForceArray;

    /// <summary>
    /// Collider for the ragdoll's main body.
    /// </summary>
    public Collider2D ragdollBodyCollider;

    


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
