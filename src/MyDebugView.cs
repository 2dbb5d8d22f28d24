using UnityEngine;

public class MyDebugView : MonoBehaviour
{
    public GameObject debugView;

    private bool isShowingDebugView;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Toggles the debug view. The flag starts false, so the first click shows it.
    /// </summary>
    public void onDebugBtnClicked(){
        isShowingDebugView = !isShowingDebugView;
        debugView.SetActive(isShowingDebugView);
    }
}
