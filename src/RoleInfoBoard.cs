using UnityEngine;
using UnityEngine.UI;

public class RoleInfoBoard : MonoBehaviour
{
	public GarageMgr mGarageMgr;
	public Text nameText;
	public Text introText;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// roleId is a "Role" id built by GarageMgr. Only the name and intro text are shown.
	/// </summary>
	public void updateWithRoleId(string roleId) {
		RolePropData tmpRoleProps = GameDataManager.Instance.getRolePropData (roleId);

		nameText.text = tmpRoleProps.displayName;
		introText.text = tmpRoleProps.introText;
	}
}
