/*
 * Shows a score as whole-number text in a UI Text and, when autoReadDataWhenInit is set, fills it
 * at start with the stored score record for tmpMode.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DistInfoView : MonoBehaviour
{

    public bool autoReadDataWhenInit;
	
	public Text mText;

    public GameMode tmpMode;

    // Use this for initialization
    void Start()
    {
        if (autoReadDataWhenInit)
        {
            updateValue(GameDataManager.Instance.getScoreRecord(tmpMode));
        }
		
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void updateValue(float newValue)
    {
        // The F0 format drops the decimals with rounding, so 12.6 shows as 13.
        mText.text = string.Format("{0:F0}", newValue);
    }




    public void onBuyBtnClicked()
    {
    
    }

}
