using UnityEngine;

/// <summary>
/// Steers a rider of the game: it dodges what DetectArea sees ahead on its lane, up where it can,
/// else down.
/// </summary>
public class PlayerAIControl : MonoBehaviour
{
    private PlayerControl mPlayerCtrl;

    public void Setup()
    {
        mPlayerCtrl = GetComponent<PlayerControl>();
    }

    public void onDetectGroundItem()
    {
        if (!mPlayerCtrl.changeTrackIfPossible(true))
        {
            mPlayerCtrl.changeTrackIfPossible(false);
        }
    }
}
