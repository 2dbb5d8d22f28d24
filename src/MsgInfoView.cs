using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simple message popup. Callers activate it and call Setup, and OK hides it again.
/// </summary>
public class MsgInfoView : MonoBehaviour
{
	public Text titleText;
	public Text msgText;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void Setup(string title, string msg) {
		titleText.text = title;
		msgText.text = msg;
	}

	public void onOkBtnClicked() {
		gameObject.SetActive (false);
	}
}
