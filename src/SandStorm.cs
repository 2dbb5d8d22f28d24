/*
 * Holds the sandstorm's child objects. In Start it mutes their audio when the stored sound setting
 * is off, and it can switch the storm objects on.
 */
using UnityEngine;

public class SandStorm : MonoBehaviour
{
    public GameObject[] stormObjArray;

    // Use this for initialization
    void Start()
    {
        if (GameDataManager.Instance.getSoundStatus() == false)
        {
            setSoundMute(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void activeAllStormObjs()
    {
        for (int i = 1; i < stormObjArray.Length; i++)
        {
            stormObjArray[i].SetActive(true);
        }
    }

    public void setSoundMute(bool isMute)
    {
        // Objects without an AudioSource are skipped, so the array may mix audio and silent
        // objects.
        for (int i = 0; i < stormObjArray.Length; i++)
        {
            AudioSource tmpAS = stormObjArray[i].GetComponent<AudioSource>();
            if (tmpAS)
            {
                tmpAS.mute = isMute;
            }
        }
    }

}
