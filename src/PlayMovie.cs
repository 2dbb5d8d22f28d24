/*
 * Plays the logo movie full screen once, the first time OnPreRender runs while
 * GameDataManager.hasPlayedLogoMovie is false, then hides the black background 0.1 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayMovie : MonoBehaviour
{

    private string fileName = "logo.mp4";

    public GameObject blackBgObj;

    

    // Start is called before the first frame update
    void Start()
    {
        // The black background stays visible until disableBlackBgWithDelay turns it off after the
        // movie call.
        blackBgObj.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void playMovie()
    {
        Handheld.PlayFullScreenMovie(fileName, Color.black, FullScreenMovieControlMode.Hidden);
    }

    private void OnPreRender() {
        if(!GameDataManager.hasPlayedLogoMovie) {
            // The flag is set before playing, so later OnPreRender calls skip the movie while it
            // stays true.
            GameDataManager.hasPlayedLogoMovie = true;
            playMovie();
            StartCoroutine(disableBlackBgWithDelay(0.1f));
        }
    }

    IEnumerator disableBlackBgWithDelay(float delay) {
        yield return new WaitForSeconds(delay);
        // The wait may outlast the object, so a destroyed one is skipped.
        if(blackBgObj) {
            blackBgObj.SetActive(false);
        }
    }
}
