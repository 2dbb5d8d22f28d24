/*
 * Runs a garage screen where the player browses bikes or roles, then buys, equips or upgrades
 * them. Start gives the use button, scroll pager and choose panel a reference to this manager,
 * initializes the boards and panel, and shows the current gold. Selections from the panel or the
 * scroll view both go through onSelectBikeAtIndex, which stores curSelectedBikeId. Later button
 * handlers and confirm callbacks act on that stored id, so a selection must happen before they
 * run. Buys and upgrades open a confirm view that calls back with cost and property name, and the
 * callbacks spend gold, change player data, refresh the views and save.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class GarageMgr : MonoBehaviour
{
	public GetGoldView mGetGoldView;
	public MsgInfoView mMsgInfoView;
	public GoldInfoView mGoldInfoView;
	public PrompConfirmView mPrompConfirmView;
	public UseItemBtn mUseItemBtn;
	public ChooseItemPanel mChooseItemPanel;
	public ScrollPageTool mScrollPageTool;
	public BikeInfoBoard mBikeInfoBoard;
	public RoleInfoBoard mRoleInfoBoard;
	/// <summary>
	/// Picks the "Bike" or "Role" branch in every method below. Any other value leaves the id empty
	/// and updates no board.
	/// </summary>
	public string itemType = "Bike";
	/// <summary>
	/// Holds the selected id for roles as well as bikes. It is set only by onSelectBikeAtIndex.
	/// </summary>
	private string curSelectedBikeId;

	// Use this for initialization
	void Start ()
	{
		// These three components get this manager before anything is initialized, so they have the
		// reference from the start.
		mUseItemBtn.mGarageMgr = this;
		mScrollPageTool.mGarageMgr = this;
		mChooseItemPanel.mGarageMgr = this;

		// The bike board is null-checked here, unlike the choose panel, so a scene may leave it
		// unassigned.
		if (mBikeInfoBoard) {
			mBikeInfoBoard.myInit ();
		}
		mChooseItemPanel.myInit ();
		mGoldInfoView.updateValue (GameDataManager.Instance.getGoldAmount ());
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// The panel already knows the item id, so it passes it through. The scroll view is moved to
	/// the page before the selection is applied.
	/// </summary>
	public void onPanelSelectBikeAtIndex(int tmpIndex, string itemId) {
		mScrollPageTool.ChangePage (tmpIndex, true);
		onSelectBikeAtIndex (tmpIndex, itemId);
	}

	/// <summary>
	/// The scroll view only knows the index, so the panel highlight is synced and the id is derived
	/// from the order arrays.
	/// </summary>
	public void onScrollViewSelectBikeAtIndex(int tmpIndex) {
		mChooseItemPanel.updateItemSelected (tmpIndex);
		onSelectBikeAtIndex (tmpIndex);
	}

	public void onSelectBikeAtIndex(int tmpIndex, string itemId = null)
	{
		string tmpBikeId = "";

		if (itemType == "Bike") {
			// The id is the prefix plus the order-array entry plus one. For example, index 2 with
			// bikeOrderArray[2] == 4 gives "Bike5".
			tmpBikeId = itemType + (GameDataManager.Instance.mMyGameConfig.bikeOrderArray [tmpIndex] + 1);
		} else if (itemType == "Role") {
			tmpBikeId = itemType + (GameDataManager.Instance.mMyGameConfig.roleOrderArray [tmpIndex] + 1);
		}

		// A non-null itemId replaces the derived id, but the order-array lookup still runs first,
		// so tmpIndex must be within the array either way.
		if (itemId != null) {
			tmpBikeId = itemId;
		}
		curSelectedBikeId = tmpBikeId;

		if (itemType == "Bike") {
			mBikeInfoBoard.updateWithBikeId (tmpBikeId);
		}
		else if (itemType == "Role") {
			mRoleInfoBoard.updateWithRoleId (tmpBikeId);
		}
		updateUseItemBtn ();
	}

	/// <summary>
	/// Maps the selected item's state to a status code: 2 if in use, 1 if bought but not in use, 0
	/// otherwise. In-use is checked first, so it wins over bought. These are the codes
	/// onUseBtnClicked switches on.
	/// </summary>
	public void updateUseItemBtn() {
		GameItemData curBikeData = null;

		if (itemType == "Bike") {
			curBikeData = GameDataManager.Instance.mPlayerCustomData.getBikeData (curSelectedBikeId);
		}
		else if (itemType == "Role") {
			curBikeData = GameDataManager.Instance.mPlayerCustomData.getRoleData (curSelectedBikeId);
		}

		int tmpStatus = 0;

		if (curBikeData.isInUse) {
			tmpStatus = 2;
		} else if (curBikeData.isBought) {
			tmpStatus = 1;
		}

		mUseItemBtn.updateStatus (tmpStatus);
	}

	/// <summary>
	/// Buying also equips the item at once, so the button refresh that follows reads status 2.
	/// Saving comes last, after every view shows the new state.
	/// </summary>
	void buyBikeConfirmCallback(int cost, string propName) {
		GameDataManager.Instance.spendGold (cost);
		GameDataManager.Instance.mMySoundManager.playSoundEffect ("purchaseSuccess", true, false);
		if (itemType == "Bike") {
			GameDataManager.Instance.mPlayerCustomData.buyBike (curSelectedBikeId);
			GameDataManager.Instance.mPlayerCustomData.useBike (curSelectedBikeId);
		}
		else if (itemType == "Role") {
			GameDataManager.Instance.mPlayerCustomData.buyRole (curSelectedBikeId);
			GameDataManager.Instance.mPlayerCustomData.useRole (curSelectedBikeId);
		}
		mChooseItemPanel.updateThePanel ();
		updateUseItemBtn ();

		if (itemType == "Bike") {
			mBikeInfoBoard.updateWithBikeId (curSelectedBikeId);
		}
		else if (itemType == "Role") {
			mRoleInfoBoard.updateWithRoleId (curSelectedBikeId);
		}

		mGoldInfoView.updateValue (GameDataManager.Instance.getGoldAmount ());
		GameDataManager.Instance.savePlayerCustomData ();
	}

	/// <summary>
	/// Always upgrades a bike, whatever itemType is. propName chooses which property gets the
	/// upgrade.
	/// </summary>
	void upgradeBikeConfirmCallback(int cost, string propName) {
		GameDataManager.Instance.spendGold (cost);
		GameDataManager.Instance.mMySoundManager.playSoundEffect ("purchaseSuccess", true, false);
		GameDataManager.Instance.mPlayerCustomData.upgradeBike (curSelectedBikeId, propName);
		mBikeInfoBoard.updateWithBikeId (curSelectedBikeId);

		mGoldInfoView.updateValue (GameDataManager.Instance.getGoldAmount ());
		GameDataManager.Instance.savePlayerCustomData ();
	}

	public void onUseBtnClicked(int tmpStatus) {
		switch(tmpStatus) {
		case 0:
			//买的时候要询问是否确定
			int tmpPrice = 0;

			if (itemType == "Bike") {
				tmpPrice = (int)GameDataManager.Instance.getBikePropData (curSelectedBikeId).price;
			}
			else if (itemType == "Role") {
				tmpPrice = (int)GameDataManager.Instance.getRolePropData (curSelectedBikeId).price;

			}

			// Having exactly the price is enough. With 300 gold and a price of 300 the confirm
			// view opens; with 299 the get-gold view opens instead.
			if (GameDataManager.Instance.getGoldAmount () >= tmpPrice) {
				showPromptConfirmView ("确认购买", tmpPrice, buyBikeConfirmCallback);
			} else {
				showGetGoldView ();
			}

			break;
		// The item is already owned, so equipping needs no confirmation or gold and is saved right
		// away.
		case 1:
			if (itemType == "Bike") {
				GameDataManager.Instance.mPlayerCustomData.useBike (curSelectedBikeId);
			}
			else if (itemType == "Role") {
				GameDataManager.Instance.mPlayerCustomData.useRole (curSelectedBikeId);
			}
			updateUseItemBtn ();
			GameDataManager.Instance.savePlayerCustomData ();
			break;
		// The item is already in use, so there is nothing to do.
		case 2:
			break;
		}
	}

	public void onUpgradeBtnClicked(string propName) {
		// The upgrade price comes from the bike's priceForUpgrade and does not depend on propName.
		// propName is only carried through to the callback.
		int tmpPrice = (int)GameDataManager.Instance.getBikePropData (curSelectedBikeId).priceForUpgrade;

		if (GameDataManager.Instance.getGoldAmount () >= tmpPrice) {
			showPromptConfirmView ("确认升级", tmpPrice, upgradeBikeConfirmCallback, propName);
		} else {
			showGetGoldView ();
		}
	}

	/// <summary>
	/// The view is activated before Setup so its texts and callback are set on a live object.
	/// propName stays "" for buys.
	/// </summary>
	public void showPromptConfirmView(string title, int cost, PromptConfirmDelegate theDel, string propName = "") {
		mPrompConfirmView.gameObject.SetActive (true);
		mPrompConfirmView.Setup (title, cost, theDel, propName);
	}

	public void showGoldLackMsg(int requiredGold) {
		mMsgInfoView.gameObject.SetActive (true);
		string tmpTitle = "金币不足";
		// "{0:D}" writes the gold as a plain integer.
		string tmpMsg = string.Format ("需要金币{0:D}，参加比赛赚取更多金币吧！", requiredGold);
		mMsgInfoView.Setup (tmpTitle, tmpMsg);
	}

	public void showGetGoldView() {
		mGetGoldView.gameObject.SetActive (true);
	}

}
