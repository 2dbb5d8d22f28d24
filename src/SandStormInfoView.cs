/*
 * A warning icon for the distance to a sandstorm. Beyond maxDist (40) the icon is hidden. Within
 * warnIconRedDist (20) it shakes, and between those distances it holds still. Its scale grows as
 * the storm gets closer, from 0.5 at 40 to 2 at 1. curImgStatus records whether shaking is
 * running, so the tweens start and stop only on a change of state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SandStormInfoView : MonoBehaviour
{
    public Image iconImg;
    private float minDist = 1;
    private float maxDist = 40;
    private float warnIconRedDist = 20;
    private float maxScale = 2f;
    private float minScale = 0.5f;
    
    private Vector2 origPos;
    private Quaternion origRot;

    /// <summary>
    /// 0 means steady and 1 means shaking.
    /// </summary>
    private int curImgStatus;
    
    private DG.Tweening.Tweener tweener;
    private DG.Tweening.Tweener tweener2;
    
    // Start is called before the first frame update
    void Start()
    {
        // The original position and rotation are stored so they can be restored when shaking
        // stops.
        origPos = iconImg.rectTransform.anchoredPosition;
        origRot = iconImg.rectTransform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void beginShakeAnim(){
        tweener = iconImg.rectTransform.DOShakePosition(10, 3, 20, 50f);
        // A loop count of -1 repeats the shake until Kill is called.
        tweener.SetLoops(-1);
        
        tweener2 = iconImg.rectTransform.DOShakeRotation(10, 20, 20, 30f);
        tweener2.SetLoops(-1);
    }

    private void stopShakeAnim(){
        tweener.Kill();
        tweener2.Kill();
        iconImg.rectTransform.anchoredPosition = origPos;
        iconImg.rectTransform.rotation = origRot;
    }

    public void updateViewWithSandStormDist(float dist){
        if(dist>maxDist){
            iconImg.gameObject.SetActive(false);
        }else{
            iconImg.gameObject.SetActive(true);
            
            if(dist > warnIconRedDist){
                if(curImgStatus == 1){
                    curImgStatus = 0;
                    stopShakeAnim();
                }
            }else{
                if(curImgStatus == 0){
                    curImgStatus = 1;
                    beginShakeAnim();
                }
            }
            
        }
        // For example, dist 20.5 gives ratio 1 - 19.5 / 39 = 0.5, so the scale is 1.5 * 0.5 + 0.5
        // = 1.25. The scale is also computed while the icon is hidden.
        float clamppedDist = Mathf.Clamp(dist, minDist, maxDist);
        float ratio = 1- ((clamppedDist - minDist)/(maxDist-minDist));
        float scaleValue = ((maxScale - minScale) * ratio) + minScale;
        iconImg.rectTransform.localScale = new Vector3(scaleValue,scaleValue,1);
    }
    
}
