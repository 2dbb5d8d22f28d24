/*
 * Turns a press-and-hold button into an analog value that climbs from startValue toward maxValue
 * over changeToMaxDuration seconds while held, and drops straight back to startValue on release.
 * The touch handlers only set a flag, Update reads that flag each frame to move curValue, and
 * getCurValue exposes the result to callers.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MyInputBtn : MonoBehaviour {
    private float startValue;
    private float maxValue = 1;
    private float curValue;

    public float changeToMaxDuration = 0.3f;
    private float changeSpeed = 1;

    private bool isTouchDown = false;

    // Start is called before the first frame update
    void Start() {
        if (changeToMaxDuration > 0) {
            // startValue is never assigned, so it stays 0; with the default 0.3 s this gives (1 -
            // 0) / 0.3 ≈ 3.33 units per second.
            changeSpeed = (this.maxValue - this.startValue) / changeToMaxDuration;
        }
    }

    public void setChangeToMaxDuration(float tmpValue) {
        this.changeToMaxDuration = tmpValue;
        if (changeToMaxDuration > 0) {
            changeSpeed = (this.maxValue - this.startValue) / changeToMaxDuration;
        }
    }

    // Update is called once per frame
    void Update() {
        if(isTouchDown) {
            if(curValue < maxValue) {
                //存在一个变化的过程
                if(this.changeToMaxDuration > 0) {
                    // Unscaled time keeps the ramp moving even when Time.timeScale is 0, such as
                    // while the game is paused.
                    curValue += changeSpeed * Time.unscaledDeltaTime;
                    if(curValue > maxValue) {
                        curValue = maxValue;
                    }
                }
                else {//急速变化
                    curValue = maxValue;
                }
            }
        }
        else {
            curValue = startValue;
        }
    }

    public void onBtnTouchDown() {
        this.isTouchDown = true;
    }

    public void onBtnTouchUp() {
        this.isTouchDown = false;
    }

    public float getCurValue() {
        return this.curValue;
    }
}
