/*
 * A floating pickup notice. setIconAndText picks an icon by reward type and sets the text, and the
 * show methods move the notice and fade it out with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PickUpRewardView : MonoBehaviour
{

    public Image iconImg;
    public Text mText;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void setIconAndText(int type,string textMsg){
        // Reward types other than time and power leave the current sprite in place.
        if(type == (int)RewardType.time) {
            iconImg.overrideSprite = Resources.Load<Sprite>("pic/UI/GameScene/KS_Icon_SZ");
        }
        else if(type == (int)RewardType.power) {
            iconImg.overrideSprite = Resources.Load<Sprite>("pic/UI/GameScene/KS_Icon_QY");
        }
        mText.text = textMsg;
    }

    public void showAnim(){
        float dura = 2f;
        // Rises 100 world units over 2 seconds while the icon and text fade.
        transform.DOMoveY(transform.position.y + 100, dura);
        iconImg.DOFade(0f, dura);
        Color curColor = mText.color;
        // The text fades through a generic tween on its colour, toward the same colour with alpha
        // 0.
        DOTween.To(()=> mText.color, x=> mText.color = x, new Color(curColor.r,curColor.g,curColor.b,curColor.a){a=0f}, dura);
    }
    
    public void showAnimWithDesPos(Vector3 desPos,float dura = 2f){
        var tmpMoveTweener = transform.DOMove(desPos, dura);
        // SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
        // is 0. showAnim does not do this and follows scaled time.
        tmpMoveTweener.SetUpdate(true);
        var tmpFadeTweener = iconImg.DOFade(0f, dura);
        tmpFadeTweener.SetUpdate(true);
        Color curColor = mText.color;
        var tmpColorTweener = DOTween.To(()=> mText.color, x=> mText.color = x, new Color(curColor.r,curColor.g,curColor.b,curColor.a){a=0f}, dura);
        tmpColorTweener.SetUpdate(true);
    }
    
}
