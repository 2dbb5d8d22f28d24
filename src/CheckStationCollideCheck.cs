using UnityEngine;

public class CheckStationCollideCheck : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only the main role's bike sets the flag; nothing here ever clears it.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        BikeMovement detectedBikeMovement = collision.GetComponent<BikeMovement>();
        if (detectedBikeMovement && detectedBikeMovement.mPlayerCtrl.isMainRole)
        {
            detectedBikeMovement.mPlayerCtrl.hasTouchedCheckStation = true;
        }
    }

}
