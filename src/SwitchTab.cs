/*
 * Switches the garage screen between its bike and role tabs. Each click plays a tab sound, then
 * turns on one view and off the other and swaps the tab sprites. Every sprite is loaded by name
 * from Resources under the garage UI folder.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Firebase.Analytics;

public class SwitchTab : MonoBehaviour
{
    /// <summary>
    /// Resources-relative folder; the sprite names below are added to it.
    /// </summary>
    private string path = "pic/UI/GarageScene/";
    public Image mImage;
    public GameObject chooseBikeView;
    public GameObject chooseRoleView;
    public Image tabIcon0;
    public Image tabIcon1;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void onTabClicked(int tmpIndex)
    {
        GameDataManager.Instance.mMySoundManager.playSoundEffect("garageSwitchTab", true, false);
        // An index other than 0 or 1 still plays the sound but changes nothing else.
        switch (tmpIndex)
        {
            case 0:
                // overrideSprite changes the image shown without changing the Image's own sprite
                // field.
                mImage.overrideSprite = Resources.Load(path + "switchTab0", typeof(Sprite)) as Sprite;
                chooseBikeView.SetActive(true);
                chooseRoleView.SetActive(false);
                tabIcon0.overrideSprite = Resources.Load(path + "tabBikeOn", typeof(Sprite)) as Sprite;
                tabIcon1.overrideSprite = Resources.Load(path + "tabRoleOff", typeof(Sprite)) as Sprite;
                break;
            case 1:
                mImage.overrideSprite = Resources.Load(path + "switchTab1", typeof(Sprite)) as Sprite;
                chooseBikeView.SetActive(false);
                chooseRoleView.SetActive(true);
                tabIcon0.overrideSprite = Resources.Load(path + "tabBikeOff", typeof(Sprite)) as Sprite;
                tabIcon1.overrideSprite = Resources.Load(path + "tabRoleOn", typeof(Sprite)) as Sprite;
                break;
            default:
                break;
        }
    }
}
