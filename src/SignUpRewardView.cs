/*
 * Fills one day slot of the sign-up reward panel from a SignUpRewardData: the day number, the
 * claimed checkmark, and one reward icon chosen by type. setup only turns children on, so a slot
 * must be cleared with resetContent before it is set up for a different reward type, or earlier
 * icons stay visible.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SignUpRewardView : MonoBehaviour
{
    private string basePath = "pic/UI/SignUpView/";
    private string roleBikePath = "pic/UI/ResultView/RoleBike/";


    public Image checkImg;

    public Text dayText;

    public Image[] roleImages;

    public Image goldImg;

    public Image bikeImg;

    public Text rewardValueText;

    public GameObject theContent;


    void Start()
    {

    }


    void Update()
    {

    }
    
    
    // setup内容;
    public void setup(SignUpRewardData tmpData)
    {
        // The D format needs an integral value, e.g. day 3 prints as 3.
        dayText.text = String.Format("{0:D}", tmpData.day);
        checkImg.gameObject.SetActive(tmpData.isChecked);

        if (tmpData.type == "gold")
        {
            rewardValueText.gameObject.SetActive(true);
            rewardValueText.text = String.Format("{0:D}", tmpData.value);

            goldImg.gameObject.SetActive(true);
            if (tmpData.subType == "goldPack")
            {
                // Only goldPack swaps the sprite; other gold subtypes keep the image's current
                // one.
                goldImg.overrideSprite = Resources.Load(basePath + "QD_Icon_XZ", typeof(Sprite)) as Sprite;
            }

        }
        else if (tmpData.type == "bike")
        {
            bikeImg.gameObject.SetActive(true);
            Sprite tmpSprite = Resources.Load(roleBikePath + "bike" + tmpData.subType, typeof(Sprite)) as Sprite;
            bikeImg.overrideSprite = tmpSprite;
        }
        else if (tmpData.type == "role")
        {
            // subType holds a 1-based role number, e.g. "2" shows roleImages[1]; non-numeric text
            // or a number past the array's end throws.
            int tmpRoleIndex = int.Parse(tmpData.subType) - 1;
            roleImages[tmpRoleIndex].gameObject.SetActive(true);
        }
        
    }
    
    
    public void updateCheckStatus(SignUpRewardData tmpData)
    {
        checkImg.gameObject.SetActive(tmpData.isChecked);
    }


    public void resetContent()
    {
        foreach (Transform child in this.theContent.transform)
        {
            child.gameObject.SetActive(false);
        }
    }
}
