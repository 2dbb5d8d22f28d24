/*
 * Shows the gold amount. If autoReadDataWhenInit is set, it reads the amount on start; it also
 * refreshes on every goldAmountChanged event, and its buy button opens an optional get-gold view.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldInfoView : MonoBehaviour
{
	public Text goldAmountText;
	public bool autoReadDataWhenInit;
	public GameObject getGoldView;

	// Use this for initialization
	void Start ()
	{
		if (autoReadDataWhenInit) {
			updateValueWithCurGold ();
		}

		// The listener is removed in OnDestroy, so the event does not call into a destroyed view.
		EventCenter.AddListener (EventType.goldAmountChanged, updateValueWithCurGold);
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void updateValueWithCurGold() {
		updateValue (GameDataManager.Instance.getGoldAmount ());
	}

	public void updateValue(int newValue) {
		// "{0:D}" gives digits with no separators, so 1500 shows as "1500".
		goldAmountText.text = string.Format ("{0:D}", newValue);
	}

	public void onBuyBtnClicked() {
		if (GameDataManager.Instance.onBtnClicked () == false) {
			return;
		}

		if (getGoldView != null) {
			getGoldView.SetActive (true);
		}
	}

	void OnDestroy() {
		EventCenter.RemoveListener (EventType.goldAmountChanged, updateValueWithCurGold);
	}
}
