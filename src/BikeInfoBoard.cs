/*
 * Shows one bike's name and four stats in the garage: speed, acceleration, maneuverability and
 * heat capacity, each drawn by its own PropInfoView. Start calls myInit unless it already ran, and
 * myInit hands every view its stat key and this board. updateWithBikeId reads the bike's base
 * props and the player's saved bike data from GameDataManager, works out each stat's current value
 * from its upgrade count, and passes that value with the stat's upgrade limit to the matching
 * view. Upgrade clicks are passed on to GarageMgr.
 */
using UnityEngine;
using UnityEngine.UI;

public class BikeInfoBoard : MonoBehaviour
{
    public GarageMgr mGarageMgr;
    public PropInfoView speedInfoView;
    public PropInfoView accInfoView;
    public PropInfoView maneuInfoView;
    public PropInfoView heatCapInfoView;
    
    [HideInInspector]
    public bool isBought;
    
    public Text bikeNameText;
    
    /// <summary>
    /// Set by myInit so the views are set up only once, whether myInit is called from outside
    /// before Start or by Start itself.
    /// </summary>
    private bool isInited;

    // Start is called before the first frame update
    void Start()
    {
        if (!isInited)
        {
            myInit();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void myInit(){
        isInited = true;
        speedInfoView.Setup("speed",this);
        accInfoView.Setup("acc",this);
        maneuInfoView.Setup("maneu",this);
        heatCapInfoView.Setup("heatCap",this);
        
    }

    public void updateWithRoleId(string roleId){
    }
    
    public void updateWithBikeId(string bikeId){
        BikePropData tmpData = GameDataManager.Instance.getBikePropData(bikeId);
        BikeData curBikeData = GameDataManager.Instance.getBikeData(bikeId);
        
        isBought = curBikeData.isBought;

        float speedValue = getCurPropValue("speed",tmpData,curBikeData);
        float accValue =getCurPropValue("acc",tmpData,curBikeData);
        float maneuValue = getCurPropValue("maneu",tmpData,curBikeData);
        float heatCapValue = getCurPropValue("heatCap",tmpData,curBikeData);
        
        speedInfoView.updateWithData(speedValue, tmpData.speedUpgradeLimit);
        accInfoView.updateWithData(accValue, tmpData.accUpgradeLimit);
        maneuInfoView.updateWithData(maneuValue,tmpData.maneuverabilityUpgradeLimit);
        heatCapInfoView.updateWithData(heatCapValue,tmpData.heatCapacityUpgradeLimit);
        
        bikeNameText.text = tmpData.displayName;
    }

    /// <summary>
    /// propName must be one of the four keys given to the views in myInit. For any other key both
    /// base and limit stay 0.
    /// </summary>
    private float getCurPropValue(string propName,in BikePropData bikePropData,in BikeData bikeData){
        int upgradeTime = 0;
        // A stat with no entry in the upgrade dictionary counts as never upgraded, so it shows its
        // base value.
        if (bikeData.upgradeInfoDict.ContainsKey(propName))
        {
            upgradeTime = bikeData.upgradeInfoDict[propName];
        }

        float srcValue = 0;
        float limit = 0;
        
        if (propName == "speed")
        {
            srcValue = bikePropData.speed;
            limit = bikePropData.speedUpgradeLimit;
        }else if (propName == "acc")
        {
            srcValue = bikePropData.acc;
            limit = bikePropData.accUpgradeLimit;
        }else if (propName == "maneu")
        {
            srcValue = bikePropData.maneuverability;
            limit = bikePropData.maneuverabilityUpgradeLimit;
        }else if (propName == "heatCap")
        {
            srcValue = bikePropData.heatCapacity;
            limit = bikePropData.heatCapacityUpgradeLimit;
        }

        // Each upgrade moves the stat an equal step from base toward limit. For example, base 10,
        // limit 20, propMaxUpgradeTime 5 and upgradeTime 2 give 10 + (10 / 5) * 2 = 14.
        return (srcValue + (((limit-srcValue)/bikePropData.propMaxUpgradeTime) * upgradeTime));
    }

    public void onUpgradeBtnClicked(string propName)
    {
        mGarageMgr.onUpgradeBtnClicked(propName);
    }

    public void onUpdateBikeProp()
    {
    }
    
}
