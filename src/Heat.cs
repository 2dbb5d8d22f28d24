/*
 * Simulates bike heat that rises while heating is on and cools otherwise. Reaching the maximum
 * latches an overheated state, which clears only once heat has fallen back to zero. Both
 * transitions call into mBikeMovement, so it must be assigned before either threshold is crossed.
 */
using UnityEngine;


public class Heat : MonoBehaviour {

    [HideInInspector]
    public BikeMovement mBikeMovement;
    private float maxHeat = 100;
    
    private float curHeat;
    private float decreaseHeatSpeed = 20;
    private float increaseHeatSpeed;
    private bool isHeating =false;
    private bool isOverHeated = false;
    
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
        
	}


    public void Setup(float tmpMaxHeat)
    {
        // The stored maximum is twice the passed value, so Setup(50) gives 100.
        this.maxHeat = tmpMaxHeat*2.0f;
    }
    
	void FixedUpdate()
	{
        // Once overheated, the heating flag is ignored and the bike cools even while isHeating
        // stays true.
        if (isHeating && !isOverHeated)
        {
            this.curHeat += this.increaseHeatSpeed * Time.deltaTime;
            if (this.curHeat > this.maxHeat)
            {
                this.curHeat = this.maxHeat;
                this.isOverHeated = true;
                this.onOverHeated();
            }

        }
        else
        {
            if (this.curHeat > 0)
            {
                this.curHeat -= this.decreaseHeatSpeed * Time.deltaTime;
                // Overheat ends only when heat reaches zero, so at 20 per second a full 100 takes
                // 5 seconds to clear.
                if (this.curHeat <= 0)
                {
                    this.curHeat = 0;
                    if (isOverHeated)
                    {
                        isOverHeated = false;
                        this.onCoolDownFinished();
                    }
                }
            }
        }
	}
    
    public void setIsHeating(bool tmpValue)
    {
        isHeating = tmpValue;
    }
    
    public float getCurHeatPercent()
    {
        return this.curHeat/this.maxHeat;
    }


    public bool getIsOverHeated()
    {
        return isOverHeated;
    }
    public void onOverHeated()
    {
        mBikeMovement.onOverHeated();
    }

    public void onCoolDownFinished()
    {
        mBikeMovement.onCoolDownFinished();
    }
}
