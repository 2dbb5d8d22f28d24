/*
 * Drives a garage item button that shows one of three images for its status and passes clicks to
 * GarageMgr along with that status.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Firebase.Analytics;

public class UseItemBtn : MonoBehaviour
{
    /// <summary>
    /// Hidden from the inspector, so code must assign it before the first click.
    /// </summary>
    [HideInInspector]
    public GarageMgr mGarageMgr;


    private int curStatus;

    public GameObject useImg;
    public GameObject buyImg;
    public GameObject equippedImg;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //0未拥有 1已拥有 2使用
    public void updateStatus(int tmpStatus)
    {
        curStatus = tmpStatus;

        // Hiding all three first leaves exactly one visible for 0, 1 or 2, and none for any other
        // value.
        useImg.SetActive(false);
        buyImg.SetActive(false);
        equippedImg.SetActive(false);

        switch (tmpStatus)
        {
            case 0:
                buyImg.SetActive(true);
                break;
            case 1:
                useImg.SetActive(true);
                break;
            case 2:
                equippedImg.SetActive(true);
                break;
            default:
                break;
        }
    }


    public void onUseBtnClicked()
    {
        if (!GameDataManager.Instance.onBtnClicked())
        {//防止2次处发导致连续购买问题
            return;
        }
        // The manager gets the status that was last set by updateStatus.
        mGarageMgr.onUseBtnClicked(curStatus);
    }
}
