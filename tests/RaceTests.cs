// Tests of the race jobs: timed race, sandstorm, tutorial, pause and revive.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static RaceWorld;

public class RaceTests
{
    [Fact]
    public void TimedRaceCountsDownRunsSixtySecondsThenPaysDistanceGoldAndRecord()
    {
        string prefs = RaceWorld.Start(wait: 0f);
        var hint20 = Art("20s");
        var hint10 = Art("10s");
        Assert.Equal(GameStatus.ready, Gm.curGameStatus);
        Assert.Equal("READY", Text("HintText"));
        Assert.True(Visible("RaceStartAnim"));
        Assert.Equal("60'00", Text("TimeText"));
        Assert.Equal(4, Riders().Count);

        GameWorld.Wait(3.1f);
        Assert.Equal(GameStatus.playing, Gm.curGameStatus);
        Assert.False(Visible("HintText"));
        Assert.InRange(Seconds, 59.8f, 60f);
        Land();
        MoveTo(100f);
        Assert.Equal("100m", Text("Canvas/ScoreText"));
        int bonus = int.Parse(Text("Canvas/GoldText"));

        Assert.True(WaitUntil(() => Seconds < 19.9f));
        Assert.Same(hint20, GameWorld.Get<Image>("TimeHint").overrideSprite);
        Assert.True(WaitUntil(() => Seconds < 9.9f));
        Assert.Same(hint10, GameWorld.Get<Image>("TimeHint").overrideSprite);
        Assert.True(WaitUntil(() => Gm.curGameStatus == GameStatus.finished));
        Assert.True(Visible("ReviveView"));
        Assert.False(Visible("ResultView"));

        GameWorld.Wait(5.1f);
        Assert.False(Visible("ReviveView"));
        Assert.True(WaitUntil(() => Visible("ResultView"), 5f));
        int gold = bonus + 10;
        Assert.Equal("100M", Text("ResultView/DistText"));
        Assert.Equal(gold.ToString(), Text("ResultView/GoldText"));
        Assert.Equal((100 + 5 * gold).ToString(), Text("ResultView/ScoreText"));
        Assert.True(Visible("NewRecordHint"));
        Assert.False(Visible("PauseBtn"));

        GameWorld.Launch(prefs);
        Assert.Equal(gold, GameWorld.Save.goldAmount);
        Assert.Equal(100 + 5 * gold, GameWorld.Data.getScoreRecord(GameMode.normal));
    }

    [Fact]
    public void SandStormChasesFromThirtyBehindSpeedsUpAndEndsTheRaceWithinFive()
    {
        RaceWorld.Start("SandStormBtn", wait: 0f);
        Assert.Equal(-30f, Storm);
        Assert.False(Visible("TimePanel"));
        GameWorld.Wait(3f);
        Assert.Equal(GameStatus.playing, Gm.curGameStatus);
        Land();
        float x0 = Storm;
        GameWorld.Wait(2f);
        float x1 = Storm;
        GameWorld.Wait(2f);
        Assert.InRange(x1 - x0, 10f, 11f);
        Assert.True(Storm - x1 > x1 - x0);

        MoveTo(60f);
        Assert.False(Visible("StormIcon"));
        Assert.True(WaitUntil(() => Visible("StormIcon")));
        Assert.InRange(Gap, 39f, 40f);
        Assert.InRange(IconScale, 0.5f, 0.55f);
        var rest = GameWorld.Get<RectTransform>("StormIcon").anchoredPosition;
        Assert.True(WaitUntil(() => Gap < 19f));
        Assert.InRange(IconScale, 1.25f, 1.35f);
        Assert.True(WaitUntil(() => GameWorld.Get<RectTransform>("StormIcon").anchoredPosition.Equals(rest) == false, 1f));

        Assert.True(WaitUntil(() => Gm.curGameStatus != GameStatus.playing));
        Assert.InRange(Gap, 4.7f, 5f);
        Assert.Equal(GameStatus.ending, Gm.curGameStatus);
        Assert.True(WaitUntil(() => Visible("ReviveView")));
        Assert.True(Gap <= 0f);
        Assert.True(GameWorld.Click("SkipBtn"));
        Assert.True(WaitUntil(() => Visible("ResultView"), 5f));
        Assert.True(Visible("SandStormTitle"));
        Assert.False(Visible("TimeModeTitle"));
        Assert.Equal("60M", Text("ResultView/DistText"));
    }

    [Fact]
    public void FirstRaceTutorialPausesForEachMoveThenIsSavedAndLaterRacesHaveFourRiders()
    {
        string prefs = RaceWorld.Start(tutorial: true);
        Assert.Single(Riders());
        Assert.True(Visible("TutorialRamp"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Visible("HandImg"));
        Press("JoyStick", 0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Visible("HandImg"));

        Assert.True(WaitUntil(() => Visible("UpArrow"), 4f));
        Assert.Equal(0f, Time.timeScale);
        Slide(100f);
        Assert.False(Visible("UpArrow"));
        Assert.True(WaitUntil(() => Visible("DownArrow"), 2f));
        Assert.Equal(0f, Time.timeScale);
        Slide(-100f);
        Assert.False(Visible("DownArrow"));
        Assert.Equal(1f, Time.timeScale);

        Lift(14f);
        Assert.True(Visible("TurnHint"));
        Assert.Equal(0f, Time.timeScale);
        Press("RightBtn", 0.1f);
        Assert.False(Visible("TurnHint"));
        Assert.True(WaitUntil(() => Visible("TurnHint"), 2f));
        Press("LeftBtn", 0.1f);
        Assert.False(GameWorld.Save.allTutorFinished);
        GameWorld.Wait(1.1f);
        Assert.True(GameWorld.Save.allTutorFinished);
        Assert.Equal(1f, Time.timeScale);

        GameWorld.Launch(prefs);
        Assert.True(GameWorld.Save.allTutorFinished);
        GameWorld.Click("NormalBtn");
        GameWorld.Wait(3.5f);
        Assert.Equal(4, Riders().Count);
        Assert.False(Visible("TutorialRamp"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Visible("HandImg"));
    }

    [Fact]
    public void PauseFreezesTheRaceAndRestartOrBackLeaveAfterTheGameEndAdRotation()
    {
        RaceWorld.Start();
        Assert.True(GameWorld.Click("PauseBtn"));
        Assert.True(Visible("PauseView"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        string frozen = Text("TimeText");
        GameWorld.Wait(1f);
        Assert.Equal(frozen, Text("TimeText"));
        Assert.True(GameWorld.Click("PauseView/ContinueBtn"));
        Assert.False(Visible("PauseView"));
        Assert.False(AudioListener.pause);
        GameWorld.Wait(1f);
        Assert.NotEqual(frozen, Text("TimeText"));

        var first = Gm;
        GameWorld.Click("PauseBtn");
        string log = Logged(() => GameWorld.Click("PauseView/RestartBtn"));
        Assert.DoesNotContain("ad: show", log);
        Assert.NotSame(first, Gm);
        Assert.Equal("GameScene", EngineHost.ActiveSceneName);
        Assert.Equal(GameStatus.ready, Gm.curGameStatus);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, EndAds.curAdvShowCounter);

        GameWorld.Wait(3.5f);
        GameWorld.Click("PauseBtn");
        log = Logged(() => GameWorld.Click("PauseView/BackBtn"));
        Assert.DoesNotContain("ad: show", log);
        Assert.Equal("MainScene", EngineHost.ActiveSceneName);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, EndAds.curAdvShowCounter);

        GameWorld.Click("NormalBtn");
        GameWorld.Wait(3.5f);
        GameWorld.Click("PauseBtn");
        log = Logged(() => GameWorld.Click("PauseView/RestartBtn"));
        Assert.Contains("ad: show interstitial", log);
        Assert.Equal(GameStatus.ready, Gm.curGameStatus);
        Assert.Equal(0, EndAds.curAdvShowCounter);
        Assert.Equal(1, EndAds.curAdvTypeIndex);
    }

    private static float Storm => Gm.sandStormObj.transform.position.x;

    private static float Gap => Me.mRoleCtrl.transform.position.x - Storm;

    private static float IconScale => GameWorld.Get<RectTransform>("StormIcon").localScale.x;

    private static void Lift(float y)
    {
        var body = Me.mBikeMovement.transform;
        body.position = new Vector3(body.position.x, y, body.position.z);
        GameWorld.Wait(0.05f);
    }

    private static AdvConfigData EndAds => GameWorld.Save.advDataDict["AdForGameEnd"];

    private static Sprite Art(string name)
    {
        var sprite = new Sprite("pic/UI/GameScene/" + name);
        EngineHost.RegisterResource("pic/UI/GameScene/" + name, sprite);
        return sprite;
    }
}
