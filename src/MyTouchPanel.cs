using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// A touch area that measures a swipe the way a joystick does, without moving its base. Press and
/// each drag move the stick to the finger and compute its offset from the base, clamped to mRadius
/// when needRectifyTouchPos is set. While touched, FixedUpdate passes the offset to touchMoveHandle
/// at each physics step. On release it reads the final offset, subtracts the offset recorded at
/// press, and gives that difference to touchEndHandle. It then recentres the stick.
/// </summary>
public class MyTouchPanel : MonoBehaviour, IPointerDownHandler, IDragHandler,  IPointerUpHandler , IEndDragHandler{
    public bool needRectifyTouchPos = true;
    
    [HideInInspector]
    public float mRadius;
    
    [HideInInspector]
    public Vector2 curDeltaPos = Vector2.zero;
    public Action<Vector2> touchMoveHandle;
    public Action<Vector2> touchEndHandle;
    
    public RectTransform baseTrans;
    public RectTransform stickTrans;
    public bool hideStickWhenIdle;
    

    private bool touchIsOn;
    private Vector2 touchStartPos;
    private Vector2 touchEndPos;
    private Vector2 touchDeltaPos;
    private Vector2 basePos;

    public void Start(){
        Vector3[] p = new Vector3[4];
        baseTrans.GetWorldCorners(p);
        // Half the height of the base in world units, as in the joystick.
        mRadius = (p[1] - p[0]).magnitude * 0.5f;
        
        basePos = new Vector2(baseTrans.position.x,baseTrans.position.y);
        if(hideStickWhenIdle){
            stickTrans.gameObject.SetActive(false);
        }
    }
    
    void rectifyStickPos() {
        if(curDeltaPos.magnitude>mRadius){
            curDeltaPos = curDeltaPos.normalized* mRadius;
            Vector3 dist =(Vector3)curDeltaPos;
            stickTrans.position = baseTrans.position + dist;
        }
    }
    
    void setCurPos(PointerEventData eventData) {
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(stickTrans, eventData.position, eventData.pressEventCamera, out Vector3 globalMousePos))
        {
             stickTrans.position = globalMousePos;
             curDeltaPos = stickTrans.position - baseTrans.position;
             
             if(needRectifyTouchPos){
                    rectifyStickPos();
             }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(hideStickWhenIdle){
            stickTrans.gameObject.SetActive(true);
        }
        setCurPos(eventData);
        
    }

    /// <summary>
    /// Runs at the physics rate rather than once per rendered frame.
    /// </summary>
    void FixedUpdate(){
        

        if(touchIsOn){
            if(touchMoveHandle!=null){
                touchMoveHandle(curDeltaPos);
            }
        }
    }
 
    public void OnEndDrag(PointerEventData eventData)
    {

    }
 
    public void OnPointerDown(PointerEventData eventData)
    {
        touchIsOn = true;
        setCurPos(eventData);
        // For example, a press at offset (10, 0) and a release at (60, 30) give touchEndHandle
        // (50, 30). With clamping, both offsets are limited to mRadius first.
        touchStartPos = curDeltaPos;
    }
 
 
    public void OnPointerUp(PointerEventData eventData)
    {
        touchIsOn = false;
        setCurPos(eventData);
        touchEndPos = curDeltaPos;
        touchDeltaPos = touchEndPos - touchStartPos;
        // The stick recentres only after the release offset has been measured.
        stickTrans.anchoredPosition = Vector2.zero;
        if(hideStickWhenIdle){
            stickTrans.gameObject.SetActive(false);
        }
        if(touchEndHandle!=null){
            touchEndHandle(touchDeltaPos);
        }
    }

}
