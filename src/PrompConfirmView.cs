/*
 * Confirmation dialog. Setup stores the cost, property name and callback, and OK passes the cost
 * and name back to that callback before hiding the dialog. Setup must run before OK is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrompConfirmView : MonoBehaviour
{
	public Text titleText;
	public Text costText;

	private int mCost;
	private string mPropName;
	private PromptConfirmDelegate mPropmptConfirmDelegate;

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void Setup(string title, int cost, PromptConfirmDelegate theDel, string propName) {
		mPropName = propName;
		mCost = cost;
		titleText.text = title;
		costText.text = string.Format ("{0:D}", cost);
		mPropmptConfirmDelegate = theDel;
	}

	public void onOkBtnClicked() {
		if (GameDataManager.Instance.onBtnClicked () == false) {
			return;
		}

		// The callback runs before the dialog hides. Cancel hides it without calling back, so
		// nothing is spent.
		mPropmptConfirmDelegate (mCost, mPropName);
		gameObject.SetActive (false);
	}

	public void onCancelBtnClicked() {
		if (GameDataManager.Instance.onBtnClicked () == false) {
			return;
		}

		gameObject.SetActive (false);
	}
}
