/*
 * Draws a bike either as separate body and wheel sprites or as one animated sprite, and keeps its
 * sprites and particle effects layered by depth. Start caches the renderers that Update then uses
 * every frame, giving each a sorting order taken from the negated z of an object, so lower z draws
 * on top. The show methods switch between the composite sprites and the animated sprite and set
 * the Animator's "bikeStatus" integer. Callers switch wheel dust emission and the acceleration
 * effect on and off.
 */
using UnityEngine;

public class BikeDisplay : MonoBehaviour {
    public GameObject mBikeAnim;
    public GameObject mBikeComp;
    public Animator mAnimator;

    public SpriteRenderer mBodySR;
    public SpriteRenderer mLeftWheelSR;
    public SpriteRenderer mRightWheelSR;
    public ParticleSystem leftWheelDust;
    public ParticleSystem rightWheelDust;
    public GameObject accParticleObj;

    private SpriteRenderer bikeAnimSR;
    private ParticleSystemRenderer leftWheelDustRender;
    private ParticleSystemRenderer rightWheelDustRender;
    private ParticleSystemRenderer accParticleRender;
    private ParticleSystemRenderer accParticleRender2;

    private GameObject leftDustObj;
    private GameObject rightDustObj;
    private bool isAccelerating = false;


    // Start is called before the first frame update
    void Start() {
        // Must run before the first Update, which uses these cached renderers; accParticleObj
        // needs a child at index 0 with a ParticleSystemRenderer.
        bikeAnimSR = mBikeAnim.GetComponent<SpriteRenderer>();
        // The dust particles are sorted by their parent's z, not by their own.
        leftDustObj = leftWheelDust.transform.parent.gameObject;
        rightDustObj = rightWheelDust.transform.parent.gameObject;

        leftWheelDustRender = leftWheelDust.GetComponent<ParticleSystemRenderer>();
        rightWheelDustRender = rightWheelDust.GetComponent<ParticleSystemRenderer>();
        accParticleRender = accParticleObj.GetComponent<ParticleSystemRenderer>();
        accParticleRender2 = accParticleObj.transform.GetChild(0).GetComponent<ParticleSystemRenderer>();
    }

    // Update is called once per frame
    void Update() {
        // The animated sprite takes the body's z, so it sits at the layer the composite body would
        // have.
        setSortingOrderWithPosZ(bikeAnimSR, mBodySR.gameObject);
        setSortingOrderWithPosZ(mBodySR, mBodySR.gameObject);
        setSortingOrderWithPosZ(mLeftWheelSR, mLeftWheelSR.gameObject);
        setSortingOrderWithPosZ(mRightWheelSR, mRightWheelSR.gameObject);
        setParticleSortingOrderWithPosZ(leftWheelDustRender, leftDustObj);
        setParticleSortingOrderWithPosZ(rightWheelDustRender, rightDustObj);

        // The delta of -1 draws both acceleration particle renderers one order behind the body.
        setParticleSortingOrderWithPosZ(accParticleRender, mBodySR.gameObject, -1);
        setParticleSortingOrderWithPosZ(accParticleRender2, mBodySR.gameObject, -1);
    }

    //set bigger sorting order to the object which lower position
    private void setSortingOrderWithPosZ(SpriteRenderer tmpSR, GameObject tmpObj, int deltaValue = 0) {
        // Example: z = 2.7 gives -2.7, the cast truncates toward zero to -2, and a delta of -1
        // makes -3; z = -3.4 gives 3.
        float tmpSortingOrder = -tmpObj.transform.position.z;
        tmpSR.sortingOrder = (int)tmpSortingOrder + deltaValue;
    }

    //set bigger sorting order to the object which lower position
    private void setParticleSortingOrderWithPosZ(ParticleSystemRenderer tmpSR, GameObject tmpObj, int deltaValue = 0) {
        float tmpSortingOrder = -tmpObj.transform.position.z;
        tmpSR.sortingOrder = (int)tmpSortingOrder + deltaValue;
    }

    public void showFallDownAnim() {
        onShowFrameAnim();
        // Only the fall hides the composite object; the slip leaves it active.
        mBikeComp.SetActive(false);

        //enable fall down animation
        mAnimator.SetInteger("bikeStatus", (int)(BikeStatus.FALL_DOWN));
    }

    public void showSlipAnim() {
        onShowFrameAnim();

        //enable slip animation
        mAnimator.SetInteger("bikeStatus", (int)(BikeStatus.SLIP_DOWN));
    }

    public void showNormalAnim() {
        onStopShowFrameAnim();
        //resume renger character
        mAnimator.SetInteger("bikeStatus", (int)(BikeStatus.NORMAL));
        // Brings back the composite object that showFallDownAnim hid.
        mBikeComp.SetActive(true);
    }

    private void onShowFrameAnim() {
        mBikeAnim.SetActive(true);
        mBodySR.enabled = false;
        mLeftWheelSR.enabled = false;
        mRightWheelSR.enabled = false;
    }

    private void onStopShowFrameAnim() {
        mBikeAnim.SetActive(false);
        mBodySR.enabled = true;
        mLeftWheelSR.enabled = true;
        mRightWheelSR.enabled = true;
    }

    public void setDustEffect(bool isEnable, bool isLeftWheel) {
        // If either dust system is missing, neither wheel is changed.
        if (leftWheelDust == null || rightWheelDust == null)
            return;
            
        ParticleSystem tmpParticle = leftWheelDust;
        if (!isLeftWheel)
            tmpParticle = rightWheelDust;

        // Writing to this emission module changes the particle system itself.
        var tmpEmission = tmpParticle.emission;
        tmpEmission.enabled = isEnable;
    }

    public void setIsAccelerating(bool tmpValue) {
        // Acts only when the value changes, so the first call with false does not deactivate
        // accParticleObj.
        if (isAccelerating != tmpValue) {
            isAccelerating = tmpValue;

            // Unity's bool check skips a null or destroyed object, but the flag is still updated.
            if (accParticleObj) {
                if (isAccelerating) {
                    accParticleObj.SetActive(true);
                } else {
                    accParticleObj.SetActive(false);
                }
            }
        }
    }
}
