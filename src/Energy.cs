/*
 * Tracks an energy amount clamped between 0 and a maximum, with absolute and percent-of-maximum
 * add and cost operations. In debug mode, Start raises both the current value and the maximum to
 * 600.
 */
using UnityEngine;

public class Energy : MonoBehaviour {

    private float curEnergy = 100;
    private float maxEnergy = 100;

	// Use this for initialization
	void Start () {
        if (GameDataManager.Instance.isDebug)
        {
            curEnergy = 600;
            maxEnergy = 600;
        }
           
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Setup()
    {

    }

    public void costEnergy(float tmpValue)
    {
        curEnergy -= tmpValue;
        if (curEnergy < 0)
        {
            curEnergy = 0;
        }
    }

    public void addEnergy(float tmpValue)
    {
        curEnergy += tmpValue;
        if (curEnergy > maxEnergy)
        {
            curEnergy = maxEnergy;
        }
    }

    public void addEnergyByPercent(float percent)
    {
        // Percent is a fraction, not a 0–100 value: 0.2 with a maximum of 100 adds 20, and the
        // result is still clamped at the maximum.
        float tmpValue = this.maxEnergy * percent;
        addEnergy(tmpValue);

    }

    public void costEnergyByPercent(float percent)
    {
        float tmpValue = this.maxEnergy * percent;
        costEnergy(tmpValue);
    }
 

    public float getCurEnergy()
    {
        return curEnergy;
    }

    public float getCurEnergyPercent()
    {
        // Returns a value from 0 to 1, dividing by maxEnergy, which this class only ever sets to
        // 100 or 600.
        return curEnergy / maxEnergy;
    }


    public bool hasEnergy()
    {
        // True while any energy is left, however small the amount.
        return curEnergy > 0;
    }

}
