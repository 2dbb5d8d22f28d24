using UnityEngine;
using UnityEngine.UI;

public class GameConsole : MonoBehaviour
{
    public GameObject consoleView;
    public Text mText;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void onConsoleBtnClicked() {
        // Each click flips the view between shown and hidden.
        consoleView.SetActive(!consoleView.activeInHierarchy);
    }

    public void printMsg(string msg) {
        // Each message goes on its own line. Earlier text is kept.
        mText.text += (msg + "\n");
    }
}
