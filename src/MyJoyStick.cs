/*
 * A virtual joystick on a UI canvas. On press the base jumps to the touch point, the stick goes
 * under the finger and the linked virtual button is pressed. Each drag moves the stick. It can
 * lock x to the stick's original local x and clamp the stick's distance from the base to mRadius.
 * While a touch is on, Update sends the current offset to JoystickMoveHandle every frame. On
 * release the stick recentres, the offset is zeroed, the end handler runs, the base returns to its
 * start position and the virtual button is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class MyJoyStick : MonoBehaviour, IPointerDownHandler, IDragHandler,  IPointerUpHandler , IEndDragHandler{
	public GameObject detectArea;

    public bool needRectifyTouchPos = true;
    public bool disableXMove;
    public Vector3 origStickLocalPos;
    
    [HideInInspector]
    public float mRadius;
    
    [HideInInspector]
    public Vector2 curDeltaPos = Vector2.zero;
    public Action<Vector2> JoystickMoveHandle;
    public Action<Vector2> JoystickEndHandle;
    
    public RectTransform baseTrans;
    public RectTransform stickTrans;
    public bool hideStickWhenIdle;
    public MyInputBtn virtualBtn;

    private bool touchIsOn;

    private Vector2 basePos;


    public void setDetectAreaEnable(bool isEnable) {
        detectArea.SetActive(isEnable);
    }

    public void Start(){
        Vector3[] p = new Vector3[4];
        baseTrans.GetWorldCorners(p);
        // Corners 0 and 1 are the bottom-left and top-left corners, so the radius is half the
        // base's height in world units. For example, a base 200 units tall gives 100.
        mRadius = (p[1] - p[0]).magnitude * 0.5f;
        origStickLocalPos = stickTrans.localPosition;
        virtualBtn.setChangeToMaxDuration(0);
        // The start position is saved so the base can be put back after each release, because
        // every press moves it.
        basePos = new Vector2(baseTrans.position.x,baseTrans.position.y);
        if(hideStickWhenIdle){
            stickTrans.gameObject.SetActive(false);
        }
    }
    
    void rectifyStickPos() {
        // For example, offset (300, 400) has magnitude 500. With radius 100 it becomes (60, 80),
        // and the stick is placed at that offset from the base.
        if(curDeltaPos.magnitude>mRadius){
            curDeltaPos = curDeltaPos.normalized* mRadius;
            Vector3 dist =(Vector3)curDeltaPos;
            stickTrans.position = baseTrans.position + dist;
        }
    }
    
    void setCurPos(PointerEventData eventData) {
        // The screen point is mapped onto the stick's plane. If the mapping fails, the stick and
        // offset keep their last values.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(stickTrans, eventData.position, eventData.pressEventCamera, out Vector3 globalMousePos))
        {
             stickTrans.position = globalMousePos;
             
            if (disableXMove)
            {
                var tmpLocalPos = stickTrans.localPosition;
                tmpLocalPos.x = origStickLocalPos.x;
                stickTrans.localPosition = tmpLocalPos;
            }
            
             // The offset is measured after the x lock, so a locked x adds nothing to it.
             curDeltaPos = stickTrans.position - baseTrans.position;
             
             if(needRectifyTouchPos){
                    rectifyStickPos();
             }
        }
    }
    
    void setBaseCenterPos(PointerEventData eventData) {
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(stickTrans, eventData.position, eventData.pressEventCamera, out Vector3 globalMousePos))
        {
            baseTrans.position = globalMousePos; 
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(hideStickWhenIdle){
            stickTrans.gameObject.SetActive(true);
        }
        setCurPos(eventData);
        
    }

    void Update(){
        

        if(touchIsOn){
            if(JoystickMoveHandle!=null){
                JoystickMoveHandle(curDeltaPos);
            }
        }
    }
 
    public void OnEndDrag(PointerEventData eventData)
    {

    }
 
    public void OnPointerDown(PointerEventData eventData)
    {
        touchIsOn = true;
        // The base is moved first, so the first offset is measured from the touch point itself.
        setBaseCenterPos(eventData);
        setCurPos(eventData);
        virtualBtn.onBtnTouchDown();
    }
 
 
    public void OnPointerUp(PointerEventData eventData)
    {
        touchIsOn = false;
        stickTrans.anchoredPosition = Vector2.zero;
        // Zeroed before the handler call, so JoystickEndHandle always receives Vector2.zero.
        curDeltaPos = Vector2.zero;
        if(hideStickWhenIdle){
            stickTrans.gameObject.SetActive(false);
        }
        if(JoystickEndHandle!=null){
            JoystickEndHandle(curDeltaPos);
        }
        // The saved x and y are restored, and z is set to 0.
        baseTrans.position = new Vector3(basePos.x,basePos.y,0);
        virtualBtn.onBtnTouchUp();

    }

}
