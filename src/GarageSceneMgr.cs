/*
 * Runs the garage scene. On start it asks the ad manager to show an upgrade ad if needed, it loads
 * "MainScene" on back, and it opens the get-gold view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GarageSceneMgr : MonoBehaviour
{
	public GetGoldView mGetGoldView;

	// Use this for initialization
	void Start ()
	{
		
		GameDataManager.Instance.mMyAdvManager.showAdForUpgradeIfNeeded ();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void backToMainScene() {
		// When onBtnClicked returns false the click is ignored and the scene stays loaded.
		if (GameDataManager.Instance.onBtnClicked () == false) {
			return;
		}

		SceneManager.LoadScene ("MainScene");
	}

	public void showGetGoldView() {
		mGetGoldView.gameObject.SetActive (true);
	}
}
