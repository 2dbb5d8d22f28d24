/*
 * Builds a row of itemNum buttons from itemPrefab, for either bikes or roles. The type is chosen
 * by itemType. In myInit, the i-th button takes a config order index k and becomes item
 * "Bike(k+1)" or "Role(k+1)", with icon itemPicPrefix + (k+1). Once built, the first button is
 * selected, which highlights it and tells GarageMgr. updateThePanel calls Setup again on the
 * existing buttons to refresh prices and owned state. mGarageMgr is hidden from the inspector and
 * must be assigned before myInit, because onItemSelected calls it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseItemPanel : MonoBehaviour
{
    [HideInInspector]
    public GarageMgr mGarageMgr;
    /// <summary>
    /// Must not exceed the length of the config order array. updateItemSelected also indexes
    /// btnArray up to this count.
    /// </summary>
    public int itemNum = 6;
    public string itemType = "Bike";
    
    public GameObject itemPrefab;
    public string itemPicPrefix;
    private List<ChooseItemBtn> btnArray;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void myInit(){
        btnArray = new List<ChooseItemBtn>();
        for(int i = 0;i<itemNum;i++){
            ChooseItemBtn tmpBtn = null;
            GameObject btnInstance = GameObject.Instantiate(itemPrefab);
            // Passing false for worldPositionStays keeps the prefab's local layout under this
            // panel.
            btnInstance.transform.SetParent(gameObject.transform,false);
            if(itemType == "Bike"){
                var bikeIndex = GameDataManager.Instance.mMyGameConfig.bikeOrderArray[i];
                // For example, bikeOrderArray[0] = 2 gives id "Bike3" and icon itemPicPrefix +
                // "3".
                string bikeId = "Bike" + (bikeIndex+1);
                BikePropData tmpData = GameDataManager.Instance.getBikePropData(bikeId);
                tmpBtn = btnInstance.GetComponent<ChooseItemBtn>();
                tmpBtn.Setup(tmpData,itemPicPrefix+(bikeIndex+1),i,this);
            }else if(itemType == "Role"){
                var roleIndex = GameDataManager.Instance.mMyGameConfig.roleOrderArray[i];
                string roleId = "Role" + (roleIndex+1);
                RolePropData tmpData = GameDataManager.Instance.getRolePropData(roleId);
                tmpBtn = btnInstance.GetComponent<ChooseItemBtn>();
                tmpBtn.Setup(tmpData,itemPicPrefix+(roleIndex+1),i,this);
            }
            
            
            // A button is kept only when itemType is "Bike" or "Role".
            if(tmpBtn){
                btnArray.Add(tmpBtn);
            }
            
        }
        // Selecting index 0 at start highlights the first button and reports it to GarageMgr.
        onItemSelected(0,btnArray[0].itemId);
    }

    public void updateThePanel(){
        for(int i = 0;i<btnArray.Count;i++){
            ChooseItemBtn curChooseItemBtn = btnArray[i];
            if(itemType == "Bike"){
                var bikeIndex = GameDataManager.Instance.mMyGameConfig.bikeOrderArray[i];
                string bikeId = "Bike" + (bikeIndex+1);
                BikePropData tmpData = GameDataManager.Instance.getBikePropData(bikeId);
                // Setup refreshes the same button in place. Its index i and order entry are
                // unchanged.
                curChooseItemBtn.Setup(tmpData,itemPicPrefix+(bikeIndex+1),i,this);
            }else if(itemType == "Role"){
                var roleIndex = GameDataManager.Instance.mMyGameConfig.roleOrderArray[i];
                string roleId = "Role" + (roleIndex+1);
                RolePropData tmpData = GameDataManager.Instance.getRolePropData(roleId);
                curChooseItemBtn.Setup(tmpData,itemPicPrefix+(roleIndex+1),i,this);
            }
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
    
    public void onItemSelected(int tmpIndex,string itemId = null){
        updateItemSelected(tmpIndex);
        // itemId is null when the caller leaves it out.
        mGarageMgr.onPanelSelectBikeAtIndex(tmpIndex,itemId);
    }
    
    public void updateItemSelected(int tmpIndex){
        for(int i = 0; i < itemNum;i++){
            var tmpBtn = btnArray[i];
            if(i == tmpIndex){
                tmpBtn.setIsSelected(true);
            }else{
                tmpBtn.setIsSelected(false);
            }
        }
    }
    
}
