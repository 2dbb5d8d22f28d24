/*
 * Manages a nitro gauge that drains at a configured rate while consuming and refills toward its
 * maximum otherwise. It also keeps a separate display value that glides toward the real value each
 * physics step, so a HUD bar moves smoothly. Setup must run first: it reads the consume speed from
 * the game config, empties the gauge and derives the display speed and the start threshold.
 * hasEnoughValue uses different rules for keeping a boost running and for starting a new one.
 */
using UnityEngine;

public class Nitrogen : MonoBehaviour {

    [HideInInspector]
    public BikeMovement mBikeMovement;

    private float maxValue = 100;

    
    private float curValue;

    /// <summary>
    /// Time in which the display value can cover the full range of the gauge; Setup turns it into a
    /// speed.
    /// </summary>
    private float valueForDisplayChangeMaxDuration = 0.5f;
    private float valueForDisplayChangeSpeed = 10;


    private float consumeSpeed = 10;

    private float minPercentValueForStartSpeedUp;
    private float minValueForStartSpeedUp;

    private float curValueForDisplay;

    private bool isConsuming;
    private float regSpeed;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void Setup(float tmpMaxValue)
    {
        this.consumeSpeed =   GameDataManager.Instance.mMyGameConfig.nitroConsumeSpeed;
        this.maxValue = tmpMaxValue;
        curValue = 0;
        this.curValueForDisplay = this.curValue;

        // With a maximum of 100 and 0.5 s, the display moves 200 units per second, so any gap
        // closes within half a second.
        this.valueForDisplayChangeSpeed = this.maxValue / this.valueForDisplayChangeMaxDuration;

        

        // The threshold is a fraction of the maximum: 0.3 with a maximum of 100 would give 30.
        this.minValueForStartSpeedUp = this.maxValue * this.minPercentValueForStartSpeedUp;
    }


    public void setIsConsuming(bool tmpValue)
    {
        this.isConsuming = tmpValue;
    }


    public float getCurPercent()
    {
        return this.curValue/this.maxValue;
    }

    public float getCurPercentForDisplay()
    {
        return this.curValueForDisplay / this.maxValue;
    }
 
    public float getCurValue()
    {
        return this.curValue;
    }

    public bool hasEnoughValue()
    {
        bool ret = true;
        // A boost that is already running may continue while any nitro is left, but starting a new
        // one requires more than minValueForStartSpeedUp.
        if (isConsuming)
        {
            ret = curValue > 0;
        }
        else
        {
            ret = this.curValue > this.minValueForStartSpeedUp;
        }
        return ret;
    }


	void FixedUpdate()
	{
        if (this.isConsuming)
        {
            if (this.curValue > 0)
            {
                this.curValue -= this.consumeSpeed * Time.fixedDeltaTime;
                if (this.curValue < 0)
                {
                    this.curValue = 0;
                    // Running dry turns consumption off here, so refilling resumes on the next
                    // step without outside input.
                    this.isConsuming = false;
                }
            }
            
        }
        else
        {
            if (this.curValue < this.maxValue)
            {
                this.curValue += this.regSpeed * Time.deltaTime;
                if (this.curValue > this.maxValue)
                {
                    this.curValue = this.maxValue;
                }
            }
        }


        float dis = this.curValue - this.curValueForDisplay;
        float absDis = Mathf.Abs(dis);
        // Gaps of 0.01 or less are left alone, so the display value can differ from curValue by up
        // to that amount.
        if (absDis > 0.01f)
        {
            float curChangeSpeed = this.valueForDisplayChangeSpeed * Time.deltaTime;
            // The step is clamped to the gap so the display value never overshoots the real one.
            if (curChangeSpeed > absDis)
            {
                curChangeSpeed = absDis;
            }
            if (dis < 0)
            {
                curChangeSpeed = -curChangeSpeed;
            }
            this.curValueForDisplay += curChangeSpeed;
        }
        


	}



    public void addPercent(float tmpPercentValue)
    {
        // Takes a percent on a 0–100 scale, unlike Energy's fraction, so 20 adds 20% of the
        // maximum.
        this.curValue += this.maxValue * tmpPercentValue/100.0f;
        if (curValue > this.maxValue)
        {
            curValue = this.maxValue;
        }
    }
}
