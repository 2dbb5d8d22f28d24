/*
 * One selectable button in the garage chooser, set up for either a bike or a role. Setup loads the
 * icon from Resources, shows the price with no decimals, and hides the price badge when the player
 * already owns the item. It also stores the button's index and owning panel. On release the button
 * asks GameDataManager.onBtnClicked whether the click counts, and if so reports its index and id
 * to ChooseItemPanel. The panel then calls setIsSelected to enlarge and light the chosen button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChooseItemBtn : MonoBehaviour
{
    [HideInInspector]
    public string itemId;
    public Transform theBtnTrans;
    public Image iconImg;
    public GameObject lightImg;
    public Text priceText;
    private BikePropData mBikePropData;
    private RolePropData mRolePropData;
    private int mIndex;
    /// <summary>
    /// Unselected buttons are drawn at 0.83 of full size in x and y. The selected one is drawn at
    /// 1.0.
    /// </summary>
    private float normalScale = 0.83f;
    private float clickScale = 1.0f;
    private ChooseItemPanel mChooseItemPanel;
    
    private bool isTouchDown;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Setup(BikePropData tmpData,string btnPicName,int tmpIndex,ChooseItemPanel tmpPanel){
        mBikePropData = tmpData;
        string tmpPath = "pic/UI/GarageScene/";
        // Resources.Load returns null when no sprite exists at this path, which leaves the image
        // with no override sprite.
        iconImg.overrideSprite =Resources.Load(tmpPath + btnPicName, typeof(Sprite)) as Sprite;
        mIndex = tmpIndex;
        mChooseItemPanel = tmpPanel;
        priceText.text = string.Format("{0:F0}", mBikePropData.price);
        itemId = tmpData.bikeId;

        var curBikeData = GameDataManager.Instance.mPlayerCustomData.getBikeData(itemId);

        if (curBikeData.isBought)
        {
            // The price text's parent is hidden, so the whole price badge disappears for owned
            // items.
            priceText.transform.parent.gameObject.SetActive(false);
        }
        
    }
    
    public void Setup(RolePropData tmpData,string btnPicName,int tmpIndex,ChooseItemPanel tmpPanel){
        mRolePropData = tmpData;
        string tmpPath = "pic/UI/GarageScene/";
        iconImg.overrideSprite =Resources.Load(tmpPath + btnPicName, typeof(Sprite)) as Sprite;
        // Only role icons are resized to their sprite's pixel size. Bike icons keep the layout
        // size of the image.
        iconImg.SetNativeSize();
        mIndex = tmpIndex;
        mChooseItemPanel = tmpPanel;
        priceText.text = string.Format("{0:F0}", mRolePropData.price);
        itemId = mRolePropData.roleId;

        var curRoleData = GameDataManager.Instance.mPlayerCustomData.getRoleData(itemId);

        if (curRoleData.isBought)
        {
            priceText.transform.parent.gameObject.SetActive(false);
        }
        
    }

    public void onBtnTouchDown(){
        isTouchDown = true;
    }
    
    public void onBtnTouchUp(){
        isTouchDown = false;
        
        // When onBtnClicked returns false, the click is dropped. The touch flag has already been
        // cleared.
        if(!GameDataManager.Instance.onBtnClicked())
            return;
        
        mChooseItemPanel.onItemSelected(mIndex,itemId);
    }

    public void setIsSelected(bool isSelected){
        float tmpScale = normalScale;
        if(isSelected){
            tmpScale = clickScale;
        }
        if(isSelected){
            lightImg.SetActive(true);
        }else{
            lightImg.SetActive(false);
        }
        // Only x and y are changed. z keeps whatever value the transform already had.
        var tmpVec3 = theBtnTrans.localScale;
        tmpVec3.x = tmpScale;
        tmpVec3.y = tmpScale;
        theBtnTrans.localScale = tmpVec3;
    }
    
}
