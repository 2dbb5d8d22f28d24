/*
 * One property row on the bike board. It draws current and maximum values as bars and forwards
 * upgrade clicks with its property name. Setup must run before updateWithData, because the board
 * reference is read there.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropInfoView : MonoBehaviour
{
	public Image propProgBar;
	public Image propProgPreviewBar;
	public Button upgradeBtn;

	private string propName;
	private BikeInfoBoard mBikeInfoBoard;

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void Setup(string tmpPropName, BikeInfoBoard tmpInfoBoard) {
		propName = tmpPropName;
		mBikeInfoBoard = tmpInfoBoard;
	}

	public void updateWithData(float curValue, float maxValue) {
		// Fill is value / 100, so the values are expected on a 0–100 scale. For example, 40 and 70
		// fill 0.4 and 0.7.
		propProgBar.fillAmount = curValue / 100;
		propProgPreviewBar.fillAmount = maxValue / 100;
		//最大值，或者当前车未购买，则不能进行升级
		if (!mBikeInfoBoard.isBought || Mathf.Abs(curValue - maxValue) < 0.001f) {
			upgradeBtn.gameObject.SetActive (false);
		} else {
			upgradeBtn.gameObject.SetActive (true);
		}
	}

	public void onUpgradeBtnClicked() {
		if (GameDataManager.Instance.onBtnClicked () == false) {
			return;
		}

		mBikeInfoBoard.onUpgradeBtnClicked (propName);

	}
}
