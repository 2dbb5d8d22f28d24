/*
 * Maps each SoundType to a list of clip names, loads each clip once from the Resources "sound/"
 * folder into a cache, and plays clips through one AudioSource. myInit must run before any other
 * method, because the dictionaries and AudioSource stay unset until then. playSoundEffectOfType
 * picks a random name from the type's list and passes it to playSoundEffect. That method either
 * layers the clip as a one-shot or makes it the source's main, optionally looping, clip.
 */
using System.Collections.Generic;
using UnityEngine;

public enum SoundType {
    bikeHitBike,
    bikeHitStone,
    bikeMove,
    bikeMove2,
    bikeThrust,
    bikeSlip,
    bikeBrake,
    bikeThrustBegin,
    startGame,
    /// <summary>
    /// initSoundConfigData registers no names for none.
    /// </summary>
    none,

}

public class MySoundManager : MonoBehaviour {
    private AudioSource mAudioSource;
    private Dictionary<SoundType, List<string>> soundNameDict;

    //AudioClip
    private Dictionary<string, AudioClip> audioClipDict;

    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }

    public void myInit() {
        // Expects an AudioSource on the same GameObject.
        mAudioSource = GetComponent<AudioSource>();
        soundNameDict = new Dictionary<SoundType, List<string>>();
        audioClipDict = new Dictionary<string, AudioClip>();

        initSoundConfigData();
    }

    private void initSoundConfigData() {
        this.addOneSoundConfigData(SoundType.bikeHitBike, "bikeHitBike1");
        this.addOneSoundConfigData(SoundType.bikeHitBike, "bikeHitBike2");

        // Stone hits reuse the two bike-hit clips.
        this.addOneSoundConfigData(SoundType.bikeHitStone, "bikeHitBike1");
        this.addOneSoundConfigData(SoundType.bikeHitStone, "bikeHitBike2");

        this.addOneSoundConfigData(SoundType.bikeMove, "bikeMove");
        this.addOneSoundConfigData(SoundType.bikeMove2, "bikeMove2");

        this.addOneSoundConfigData(SoundType.bikeThrust, "bikeThrust");
        this.addOneSoundConfigData(SoundType.bikeSlip, "bikeSlip");
        this.addOneSoundConfigData(SoundType.bikeBrake, "bikeBrake");
        this.addOneSoundConfigData(SoundType.bikeThrustBegin, "bikeThrustBegin1");
        this.addOneSoundConfigData(SoundType.bikeThrustBegin, "bikeThrustBegin2");

        this.addOneSoundConfigData(SoundType.startGame, "startGame1");
    }

    /// <summary>
    /// Appends without checking for duplicates, so adding a name twice doubles its chance of being
    /// picked; the clip is loaded right away so it is cached before first play.
    /// </summary>
    private void addOneSoundConfigData(SoundType tmpType, string soundName) {
        List<string> tmpList = null;
        if (!soundNameDict.ContainsKey(tmpType)) {
            tmpList = new List<string>();
            soundNameDict[tmpType] = tmpList;
        }
        else {
            tmpList = soundNameDict[tmpType];
        }

        tmpList.Add(soundName);
        //加载资源//
        this.getOneAudioClipIfNeeded(soundName);
    }

    public string getOneRandomSoundName(SoundType tmpType) {
        string tmpSoundFileName = null;
        if (soundNameDict.ContainsKey(tmpType)) {
            List<string> tmpList = soundNameDict[tmpType];
            if (tmpList.Count > 0) {
                // The integer overload excludes the upper bound, so a list of two yields index 0
                // or 1.
                int tmpIndex = UnityEngine.Random.Range(0, tmpList.Count);
                tmpSoundFileName = tmpList[tmpIndex];
            }
        }

        return tmpSoundFileName;
    }

    /// <summary>
    /// Only successful loads are cached, so a missing file is looked up again on each call and
    /// returns null; with autoAdd false, only already-cached clips are returned.
    /// </summary>
    public AudioClip getOneAudioClipIfNeeded(string soundFileName, bool autoAdd = true) {
        AudioClip tmpClip = null;
        if (!audioClipDict.ContainsKey(soundFileName)) {
            if (autoAdd) {
                tmpClip = Resources.Load<AudioClip>("sound/" + soundFileName);
                if (tmpClip) {
                    audioClipDict[soundFileName] = tmpClip;
                }
            }
        }
        else {
            tmpClip = audioClipDict[soundFileName];
        }

        return tmpClip;
    }

    public void playSoundEffect(string soundFileName, bool isOneShot = true, bool needLoop = false) {
        //不播放声音//
        if (!GameDataManager.Instance.getSoundStatus()) {
            return;
        }

        AudioClip tmpClip = this.getOneAudioClipIfNeeded(soundFileName);
        // The main-clip path replaces the current clip and restarts it from the beginning, while
        // PlayOneShot overlays the clip without interrupting it.
        if (!isOneShot) {
            this.mAudioSource.clip = tmpClip;
            this.mAudioSource.loop = needLoop;
            this.mAudioSource.Stop();
            this.mAudioSource.Play();
        }
        else {
            this.mAudioSource.PlayOneShot(tmpClip);
        }
    }

    //多个声音播放 随机//
    public void playSoundEffectOfType(SoundType tmpType, bool isOneShot = true, bool needLoop = false) {
        string tmpSoundFileName = this.getOneRandomSoundName(tmpType);
        this.playSoundEffect(tmpSoundFileName, isOneShot, needLoop);
    }

    public void stopPlaySound() {
        this.mAudioSource.Stop();
    }

    public void pause() {
        this.mAudioSource.Pause();
    }

    public void resume() {
        this.mAudioSource.UnPause();
    }
}
