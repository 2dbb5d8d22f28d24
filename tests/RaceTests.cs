// Tests of the race jobs: timed race, sandstorm, tutorial, pause and revive.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Program;
using static RaceWorld;

/// <summary>
/// The race tests call RaceWorld's and Program's static members directly through using static. Play
/// is the helper class from the menu tests.
/// </summary>
public class RaceTests
{
    [Fact]
    public void TimedRaceCountsDownRunsSixtySecondsThenPaysDistanceGoldAndRecord()
    {
        // wait: 0f leaves the race in its ready state, so the countdown can be checked from its
        // start.
        string prefs = RaceWorld.Start(wait: 0f);
        var hint20 = Art("20s");
        var hint10 = Art("10s");
        Assert.Equal(GameStatus.ready, Gm.curGameStatus);
        Assert.Equal("READY", Play.Text("HintText"));
        Assert.True(Play.Shown("RaceStartAnim"));
        Assert.Equal("60'00", Play.Text("TimeText"));
        // A normal race has four riders; a tutorial race has one.
        Assert.Equal(4, Riders().Count);

        // The countdown takes about three seconds. After it the clock starts from 60 and has
        // barely moved.
        GameWorld.Wait(3.1f);
        Assert.Equal(GameStatus.playing, Gm.curGameStatus);
        Assert.False(Play.Shown("HintText"));
        Assert.InRange(Seconds, 59.8f, 60f);
        Land();
        Assert.InRange(Gm.mMapManager.getNearestPlatGroundPosXOnTheLeft(10f), 5f, 10f);
        MoveTo(100f);
        Assert.Equal("100m", Play.Text("Canvas/ScoreText"));
        // Road segments are kept around the rider. At x 100 the nearest one lies 47.4 to 60
        // behind, and they reach at least 137.4 ahead.
        var road = EngineHost.ActiveObjects().Where(go => go.name == "RoadSeg").Select(go => go.transform.position.x).ToList();
        Assert.InRange(road.Min(), 40f, 52.6f);
        Assert.True(road.Max() >= 237.4f);
        // The next obstacle after x 100 starts between 100 and 160.
        Assert.InRange(Gm.mMapManager.getNextObs(100f).startX, 100f, 160f);
        // Gold earned during the race so far, read before the race ends.
        int bonus = int.Parse(Play.Text("Canvas/GoldText"));

        // The time hint switches to the registered 20s art once the clock drops below 20, and to
        // the 10s art below 10.
        Assert.True(WaitUntil(() => Seconds < 19.9f));
        Assert.Same(hint20, GameWorld.Get<Image>("TimeHint").overrideSprite);
        Assert.True(WaitUntil(() => Seconds < 9.9f));
        Assert.Same(hint10, GameWorld.Get<Image>("TimeHint").overrideSprite);
        // When time runs out, the revive offer comes before the result.
        Assert.True(WaitUntil(() => Gm.curGameStatus == GameStatus.finished));
        Assert.True(Play.Shown("ReviveView"));
        Assert.False(Play.Shown("ResultView"));

        // Left alone, the revive offer closes after about five seconds and the result follows.
        GameWorld.Wait(5.1f);
        Assert.False(Play.Shown("ReviveView"));
        Assert.True(WaitUntil(() => Play.Shown("ResultView"), 5f));
        // The result adds 10 to the race gold and scores the distance plus five per gold. For
        // example, bonus 4 gives gold 14 and a score of 100 + 70 = 170. A first score counts as a
        // new record.
        int gold = bonus + 10;
        Assert.Equal("100M", Play.Text("ResultView/DistText"));
        Assert.Equal(gold.ToString(), Play.Text("ResultView/GoldText"));
        Assert.Equal((100 + 5 * gold).ToString(), Play.Text("ResultView/ScoreText"));
        Assert.True(Play.Shown("NewRecordHint"));
        Assert.True(Play.Shown("TimeModeTitle"));
        Assert.False(Play.Shown("PauseBtn"));

        // Both the gold and the record are stored.
        GameWorld.Launch(prefs);
        Assert.Equal(gold, GameWorld.Save.goldAmount);
        Assert.Equal(100 + 5 * gold, GameWorld.Data.getScoreRecord(GameMode.normal));
    }

    [Fact]
    public void SandStormChasesFromThirtyBehindSpeedsUpAndEndsTheRaceWithinFive()
    {
        RaceWorld.Start("SandStormBtn", wait: 0f);
        // In the storm race the storm starts at x -30, and there is no time panel.
        Assert.Equal(-30f, Storm);
        Assert.False(Play.Shown("TimePanel"));
        GameWorld.Wait(3f);
        Assert.Equal(GameStatus.playing, Gm.curGameStatus);
        Land();
        // Over two seconds the storm covers 10 to 11, and over the next two it covers more, so it
        // speeds up.
        float x0 = Storm;
        GameWorld.Wait(2f);
        float x1 = Storm;
        GameWorld.Wait(2f);
        Assert.InRange(x1 - x0, 10f, 11f);
        Assert.True(Storm - x1 > x1 - x0);

        // At x 60 the storm icon stays hidden until the gap shrinks to about 40. It appears at
        // scale 0.5 to 0.55 and grows to 1.25 to 1.35 once the gap is under 19. At that point its
        // position starts to change within a second.
        MoveTo(60f);
        Assert.False(Play.Shown("StormIcon"));
        Assert.True(WaitUntil(() => Play.Shown("StormIcon")));
        Assert.InRange(Gap, 39f, 40f);
        Assert.InRange(IconScale, 0.5f, 0.55f);
        var rest = GameWorld.Get<RectTransform>("StormIcon").anchoredPosition;
        Assert.True(WaitUntil(() => Gap < 19f));
        Assert.InRange(IconScale, 1.25f, 1.35f);
        Assert.True(WaitUntil(() => GameWorld.Get<RectTransform>("StormIcon").anchoredPosition.Equals(rest) == false, 1f));

        // The race leaves playing for ending when the gap is at most 5. The revive offer appears
        // only once the storm has reached the rider.
        Assert.True(WaitUntil(() => Gm.curGameStatus != GameStatus.playing));
        Assert.InRange(Gap, 4.7f, 5f);
        Assert.Equal(GameStatus.ending, Gm.curGameStatus);
        Assert.True(WaitUntil(() => Play.Shown("ReviveView")));
        Assert.True(Gap <= 0f);
        // Skipping the revive leads to the storm result, showing 60M.
        Assert.True(GameWorld.Click("SkipBtn"));
        Assert.True(WaitUntil(() => Play.Shown("ResultView"), 5f));
        Assert.True(Play.Shown("SandStormTitle"));
        Assert.False(Play.Shown("TimeModeTitle"));
        Assert.Equal("60M", Play.Text("ResultView/DistText"));
    }

    [Fact]
    public void FirstRaceTutorialPausesForEachMoveThenIsSavedAndLaterRacesHaveFourRiders()
    {
        string prefs = RaceWorld.Start(tutorial: true);
        // The first race runs the tutorial with only the player's rider. The game stays frozen
        // with the hand shown until the joystick is pressed.
        Assert.Single(Riders());
        Assert.True(Play.Shown("TutorialRamp"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Play.Shown("HandImg"));
        Press("JoyStick", 0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Play.Shown("HandImg"));

        // Each later step freezes time again until its move: the up arrow takes an upward slide
        // and the down arrow a downward one.
        Assert.True(WaitUntil(() => Play.Shown("UpArrow"), 4f));
        Assert.Equal(0f, Time.timeScale);
        Slide(100f);
        Assert.False(Play.Shown("UpArrow"));
        Assert.True(WaitUntil(() => Play.Shown("DownArrow"), 2f));
        Assert.Equal(0f, Time.timeScale);
        Slide(-100f);
        Assert.False(Play.Shown("DownArrow"));
        Assert.Equal(1f, Time.timeScale);

        // Lifting the bike to y 14 brings up the turn hint and freezes time. The right button
        // clears it, and a second hint then takes the left button.
        Lift(14f);
        Assert.True(Play.Shown("TurnHint"));
        Assert.Equal(0f, Time.timeScale);
        Press("RightBtn", 0.1f);
        Assert.False(Play.Shown("TurnHint"));
        Assert.True(WaitUntil(() => Play.Shown("TurnHint"), 2f));
        Press("LeftBtn", 0.1f);
        // The tutorial counts as finished about a second after the last move, not at the move
        // itself.
        Assert.False(GameWorld.Save.allTutorFinished);
        GameWorld.Wait(1.1f);
        Assert.True(GameWorld.Save.allTutorFinished);
        Assert.Equal(1f, Time.timeScale);

        // The finished tutorial is stored, so the next race is a normal four-rider race with no
        // ramp and no pause.
        GameWorld.Launch(prefs);
        Assert.True(GameWorld.Save.allTutorFinished);
        GameWorld.Click("NormalBtn");
        GameWorld.Wait(3.5f);
        Assert.Equal(4, Riders().Count);
        Assert.False(Play.Shown("TutorialRamp"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Play.Shown("HandImg"));
    }

    [Fact]
    public void TutorialStepsComeInOrderAndAcceptOnlyTheShownMove()
    {
        RaceWorld.Start(tutorial: true);
        // The right button is ignored while the hand is shown, and time stays frozen.
        Press("RightBtn", 0.2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Play.Shown("HandImg"));
        Press("JoyStick", 0.1f);
        Assert.Equal(1f, Time.timeScale);
        // A lift before the turn step brings no turn hint.
        Lift(14f);
        Assert.False(Play.Shown("TurnHint"));
        Assert.Equal(1f, Time.timeScale);

        // At the up arrow a downward slide and the right button are ignored, and only the upward
        // slide moves on. The down arrow likewise ignores an upward slide.
        Assert.True(WaitUntil(() => Play.Shown("UpArrow"), 4f));
        Slide(-100f);
        Press("RightBtn", 0.2f);
        Assert.True(Play.Shown("UpArrow"));
        Assert.Equal(0f, Time.timeScale);
        Slide(100f);
        Assert.True(WaitUntil(() => Play.Shown("DownArrow"), 2f));
        Slide(100f);
        Assert.True(Play.Shown("DownArrow"));
        Slide(-100f);

        // The first turn hint, at y scale 1, ignores the left button and takes the right one.
        Assert.True(Play.Shown("TurnHint"));
        Assert.Equal(1f, GameWorld.Get<RectTransform>("TurnHint").localScale.y);
        Press("LeftBtn", 0.2f);
        Assert.True(Play.Shown("TurnHint"));
        Assert.Equal(0f, Time.timeScale);
        Press("RightBtn", 0.1f);
        // The next hint is flipped to y scale -1, and the tutorial is not finished until it is
        // answered.
        Assert.True(WaitUntil(() => Play.Shown("TurnHint"), 2f));
        Assert.Equal(-1f, GameWorld.Get<RectTransform>("TurnHint").localScale.y);
        Assert.False(GameWorld.Save.allTutorFinished);
    }

    [Fact]
    public void PauseFreezesTheRaceAndRestartOrBackLeaveAfterTheGameEndAdRotation()
    {
        RaceWorld.Start();
        // Pausing freezes time and audio, and the clock text does not move over a second. Continue
        // undoes both.
        Assert.True(GameWorld.Click("PauseBtn"));
        Assert.True(Play.Shown("PauseView"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        string frozen = Play.Text("TimeText");
        GameWorld.Wait(1f);
        Assert.Equal(frozen, Play.Text("TimeText"));
        Assert.True(GameWorld.Click("PauseView/ContinueBtn"));
        Assert.False(Play.Shown("PauseView"));
        Assert.False(AudioListener.pause);
        GameWorld.Wait(1f);
        Assert.NotEqual(frozen, Play.Text("TimeText"));

        // Restarting gives a different Gm instance and shows no ad, and the exit counter goes to
        // 1. Going back to the menu shows none either and makes it 2.
        var first = Gm;
        GameWorld.Click("PauseBtn");
        string log = Play.Logged(() => GameWorld.Click("PauseView/RestartBtn"));
        Assert.DoesNotContain("ad: show", log);
        Assert.NotSame(first, Gm);
        Assert.Equal("GameScene", EngineHost.ActiveSceneName);
        Assert.Equal(GameStatus.ready, Gm.curGameStatus);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, EndAds.curAdvShowCounter);

        GameWorld.Wait(3.5f);
        GameWorld.Click("PauseBtn");
        log = Play.Logged(() => GameWorld.Click("PauseView/BackBtn"));
        Assert.DoesNotContain("ad: show", log);
        Assert.Equal("MainScene", EngineHost.ActiveSceneName);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, EndAds.curAdvShowCounter);

        // The third exit shows an interstitial, resets the counter to 0 and moves curAdvTypeIndex
        // to 1.
        GameWorld.Click("NormalBtn");
        GameWorld.Wait(3.5f);
        GameWorld.Click("PauseBtn");
        log = Play.Logged(() => GameWorld.Click("PauseView/RestartBtn"));
        Assert.Contains("ad: show interstitial", log);
        Assert.Equal(GameStatus.ready, Gm.curGameStatus);
        Assert.Equal(0, EndAds.curAdvShowCounter);
        Assert.Equal(1, EndAds.curAdvTypeIndex);
    }

    [Fact]
    public void ReviveAfterRewardedAdAddsTwentySecondsOnceAndResetsTheGameEndAds()
    {
        RaceWorld.Start();
        // With the counter preset to 2, the next exit would show an ad unless the revive resets
        // it.
        EndAds.curAdvShowCounter = 2;
        Assert.True(WaitUntil(() => Play.Shown("ReviveView")));
        Assert.Equal(GameStatus.finished, Gm.curGameStatus);
        Assert.Equal(0f, Time.timeScale);
        // A rewarded revive resumes play at normal time with 20 seconds on the clock, and resets
        // the counter to 0.
        string log = Play.Logged(() => GameWorld.Click("AdBtn"));
        Assert.Contains("ad: show rewarded", log);
        Assert.False(Play.Shown("ReviveView"));
        Assert.Equal(GameStatus.playing, Gm.curGameStatus);
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange(Seconds, 19.9f, 20f);
        Assert.Equal(0, EndAds.curAdvShowCounter);

        // There is no second revive offer. The back exit then shows no ad and the counter becomes
        // 1.
        GameWorld.Wait(19f);
        Assert.Equal(GameStatus.playing, Gm.curGameStatus);
        Assert.True(WaitUntil(() => Play.Shown("ResultView")));
        Assert.False(Play.Shown("ReviveView"));
        log = Play.Logged(() => GameWorld.Click("ResultView/BackBtn"));
        Assert.DoesNotContain("ad: show", log);
        Assert.Equal("MainScene", EngineHost.ActiveSceneName);
        Assert.Equal(1, EndAds.curAdvShowCounter);
    }

    [Fact]
    public void LanesChangeOnlyOnTheGroundGlideAndStopAtOneAndFour()
    {
        RaceWorld.Start();
        // A slide before landing leaves track 1, and a downward slide on track 1 stays there.
        Slide(100f);
        Assert.Equal(1, Track);
        Land();
        Slide(-100f);
        Assert.Equal(1, Track);

        // Dragging the joystick up raises Track to 2 at once, while the visual offset moves from
        // between 0.01 and 0.49 to 0.5 in 0.3 seconds.
        var stick = GameWorld.Find("JoyStick");
        Vector2 c = stick.transform.position;
        EngineHost.PointerDown(stick, c);
        EngineHost.Drag(stick, c + new Vector2(0f, 100f));
        GameWorld.Wait(0.05f);
        Assert.Equal(2, Track);
        Assert.InRange(Me.mBikeMovement.mTrackMove.curDeltaPos.y, 0.01f, 0.49f);
        GameWorld.Wait(0.3f);
        Assert.Equal(0.5f, Me.mBikeMovement.mTrackMove.curDeltaPos.y, 3);
        Assert.Equal(2, Track);
        // Holding the joystick runs the motor, and releasing it stops the motor.
        Assert.True(Me.mBikeMovement.leftWheel.useMotor);
        EngineHost.PointerUp(stick, c);
        GameWorld.Wait(0.05f);
        Assert.False(Me.mBikeMovement.leftWheel.useMotor);
        Assert.Equal(2, Me.mRoleCtrl.mTrackMove.getCurTrack());

        // Track 4 is the top lane, so a further upward slide is ignored.
        Slide(100f);
        Slide(100f);
        Assert.Equal(4, Track);
        Slide(100f);
        Assert.Equal(4, Track);
        Assert.Equal(4, Me.mRoleCtrl.mTrackMove.getCurTrack());
        // Slides made in the air are ignored.
        TakeOff();
        Slide(-100f);
        Assert.Equal(4, Track);
    }

    [Fact]
    public void KeyboardDrivesThrottleLanesAndNitroThroughTheInputManager()
    {
        RaceWorld.Start();
        Land();
        // After the keyboard button, Fire1 runs the motor at a negative speed and releasing it
        // stops the motor.
        Assert.True(GameWorld.Click("KeyboardBtn"));
        var wheel = Me.mBikeMovement.leftWheel;
        EngineHost.SetAxis("Fire1", 1f);
        GameWorld.Wait(0.1f);
        Assert.True(wheel.useMotor);
        Assert.True(wheel.motor.motorSpeed < 0f);
        EngineHost.SetAxis("Fire1", 0f);
        GameWorld.Wait(0.1f);
        Assert.False(wheel.useMotor);

        // A held Vertical axis changes only one lane. It must return to 0 before the next lane
        // change.
        EngineHost.SetAxis("Vertical", 1f);
        GameWorld.Wait(0.5f);
        Assert.Equal(2, Track);
        EngineHost.SetAxis("Vertical", 0f);
        GameWorld.Wait(0.1f);
        EngineHost.SetAxis("Vertical", 1f);
        GameWorld.Wait(0.5f);
        Assert.Equal(3, Track);

        // Jump spends nitro: the effect shows and more than 0.1 is used within a second.
        float nitro = Nitro;
        Assert.True(nitro > 0.2f);
        Assert.False(Play.Shown("accEffect"));
        EngineHost.SetAxis("Jump", 1f);
        GameWorld.Wait(0.1f);
        EngineHost.SetAxis("Jump", 0f);
        Assert.True(Play.Shown("accEffect"));
        GameWorld.Wait(1f);
        Assert.True(Nitro < nitro - 0.1f);
    }

    [Fact]
    public void RidersOfTheGameDodgeARiderAheadOnTheirLaneUpElseDown()
    {
        RaceWorld.Start();
        Land();
        // The other riders start on tracks 2, 3 and 4. Each is grounded with a collide contact
        // first.
        var others = Riders().Where(r => !r.isMainRole).OrderBy(r => r.mBikeMovement.getCurTrack()).ToList();
        Assert.Equal(new[] { 2, 3, 4 }, others.Select(r => r.mBikeMovement.getCurTrack()));
        foreach (var r in others)
        {
            Contact(r.mBikeMovement.mLeftWheelRigidBody.gameObject, Road, "collide");
        }
        var low = others[0].mRoleCtrl.GetComponentInChildren<DetectArea>().gameObject;
        var top = others[2].mRoleCtrl.GetComponentInChildren<DetectArea>().gameObject;

        // A trigger from the player on track 1 leaves the rider on track 2 in place.
        Contact(low, ShownWheel(true), "trigger");
        Assert.Equal(2, others[0].mRoleCtrl.mTrackMove.getCurTrack());
        // Once the player shares its lane, that rider dodges up to 3.
        GoToTrack(2);
        Contact(low, ShownWheel(true), "trigger");
        Assert.Equal(3, others[0].mRoleCtrl.mTrackMove.getCurTrack());
        Assert.Equal(3, others[0].mBikeMovement.getCurTrack());
        // The rider on track 4 cannot go up, so it dodges down to 3.
        GoToTrack(4);
        Contact(top, ShownWheel(true), "trigger");
        Assert.Equal(3, others[2].mBikeMovement.getCurTrack());
    }

    [Fact]
    public void BonusesPayForTurnsFlyOversAirTimeWheelieAndHittingARider()
    {
        RaceWorld.Start();
        Land();
        GameWorld.Wait(2f);
        int gold = Gold;

        // Turning from 60 to 540 degrees in the air and landing shows "x2" and pays 6 gold.
        TakeOff();
        for (int a = 60; a <= 540; a += 60)
        {
            Me.mBikeMovement.mRigidBody.rotation = a;
            EngineHost.RunFrame();
        }
        GameWorld.Wait(0.05f);
        Land();
        Assert.Equal("x2", Play.Text("BonusMsg"));
        Assert.Equal(gold += 6, Gold);
        // Starting at 120 and reaching 240 covers only 120 degrees and pays nothing.
        Me.mBikeMovement.mRigidBody.rotation = 120f;
        GameWorld.Wait(2f);

        TakeOff();
        for (int a = 150; a <= 240; a += 30)
        {
            Me.mBikeMovement.mRigidBody.rotation = a;
            EngineHost.RunFrame();
        }
        Land();
        Assert.Equal(gold, Gold);
        Me.mBikeMovement.mRigidBody.rotation = 0f;
        GameWorld.Wait(2f);

        // Flying past two obstacles before landing shows "x2" and pays 6.
        TakeOff();
        var first = Gm.mMapManager.getNextObs(0f);
        MoveTo(first.endX + 0.1f);
        MoveTo(Gm.mMapManager.getNextObs(first.endX).endX + 0.1f);
        Land();
        Assert.Equal("x2", Play.Text("BonusMsg"));
        Assert.Equal(gold += 6, Gold);
        GameWorld.Wait(2f);

        // Nitro is emptied so the refill can be measured. About 2.1 seconds in the air shows "2'",
        // pays 4 and brings nitro back to 0.2 to 0.25.
        var nitrogen = Me.mBikeMovement.mNitrogen;
        nitrogen.addPercent(-100f * nitrogen.getCurPercent());
        TakeOff();
        GameWorld.Wait(2.1f);
        Land();
        Assert.StartsWith("2'", Play.Text("BonusMsg"));
        Assert.Equal(gold += 4, Gold);
        Assert.InRange(nitrogen.getCurPercent(), 0.2f, 0.25f);
        GameWorld.Wait(2f);

        // With Wheel(false) parted from the road, 75 frames of 0.1 steps at height 0 end in a "1'"
        // message and 2 gold.
        Contact(Wheel(false), Road, "part");
        for (int i = 0; i < 75; i++)
        {
            MoveTo(Me.mRoleCtrl.transform.position.x + 0.1f, 0f);
            EngineHost.RunFrame();
        }
        Land();
        Assert.StartsWith("1'", Play.Text("BonusMsg"));
        Assert.Equal(gold += 2, Gold);
        GameWorld.Wait(2f);

        // Hitting a rider on the same lane knocks its driver off, keeps the player's, and sets
        // time to 0.4. It pays 3 with "x1" after 0.1 seconds. Pausing still drops time to 0.
        var other = Riders().First(r => !r.isMainRole);
        GoToTrack(other.mBikeMovement.getCurTrack());
        Contact(ShownWheel(false), other.mBikeDisplay.mLeftWheelSR.gameObject, "trigger");
        Assert.False(other.mBikeMovement.hasDriver);
        Assert.True(Me.mBikeMovement.hasDriver);
        Assert.Equal(0.4f, Time.timeScale);
        GameWorld.Wait(0.1f);
        Assert.Equal(gold + 3, Gold);
        Assert.Equal("x1", Play.Text("BonusMsg"));
        Assert.True(GameWorld.Click("PauseBtn"));
        GameWorld.Wait(1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameWorld.Click("PauseView/ContinueBtn"));

        GameWorld.Wait(0.5f);
        // When the riderless bike meets the road, it falls and its animator shows FALL_DOWN.
        Contact(other.mBikeMovement.mLeftWheelRigidBody.gameObject, Road, "collide");
        Assert.False(other.mBikeMovement.isNormalState);
        Assert.Equal((int)BikeStatus.FALL_DOWN, other.mBikeDisplay.mAnimator.GetInteger("bikeStatus"));
    }

    [Fact]
    public void RecordTieShowsTheHintButKeepsTheRecordAndALowerScoreHidesIt()
    {
        string prefs = RaceWorld.Start();
        Land();
        MoveTo(100f);
        // The result adds 10 to the race gold and scores 100 plus five per gold.
        int score = 100 + 5 * (Gold + 10);
        // The stored record sits 0.25 above the coming score. The tie still shows the hint, and
        // RecordText shows the score, but the stored record keeps its 0.25.
        GameWorld.Data.setScoreRecord(score + 0.25f, GameMode.normal);
        Finish();
        Assert.Equal(score.ToString(), Play.Text("ResultView/ScoreText"));
        Assert.True(Play.Shown("NewRecordHint"));
        Assert.Equal(score.ToString(), Play.Text("RecordText"));
        Assert.Equal(score + 0.25f, GameWorld.Data.getScoreRecord(GameMode.normal));

        // A restarted race with a lower score hides both hints and leaves the record text and
        // stored value unchanged.
        Assert.True(GameWorld.Click("ResultView/RestartBtn"));
        GameWorld.Wait(3.5f);
        Land();
        Finish();
        Assert.True(int.Parse(Play.Text("ResultView/ScoreText")) < score);
        Assert.False(Play.Shown("NewRecordHint"));
        Assert.False(Play.Shown("NewRecordHint2"));
        Assert.Equal(score.ToString(), Play.Text("RecordText"));
        GameWorld.Launch(prefs);
        Assert.Equal(score + 0.25f, GameWorld.Data.getScoreRecord(GameMode.normal));
    }

    [Fact]
    public void SandStormReviveSetsTheRiderFiftyAheadAndSlowsTheStormToThreeTenths()
    {
        RaceWorld.Start("SandStormBtn");
        Land();
        // Twenty-four rounds of just under four seconds, each placing the rider 100 ahead, let the
        // storm reach 16.7 to 18 per second without catching up.
        for (int i = 0; i < 24; i++)
        {
            MoveTo(Storm + 100f);
            GameWorld.Wait(3.95f);
        }
        float before = Storm;
        GameWorld.Wait(1f);
        float speed = Storm - before;
        Assert.InRange(speed, 16.7f, 18f);
        Assert.True(WaitUntil(() => Play.Shown("ReviveView")));
        // The revive puts the rider back on the bike 49 to 50.5 ahead, with nitro full.
        GameWorld.Click("AdBtn");
        Assert.Equal(GameStatus.playing, Gm.curGameStatus);
        Assert.InRange(Gap, 49f, 50.5f);
        Assert.True(Me.mRoleCtrl.isOnBike);
        before = Storm;
        GameWorld.Wait(1f);
        // The storm then moves at three tenths of its earlier speed.
        Assert.InRange(Storm - before, 0.3f * speed, 0.3f * speed + 0.3f);
        Assert.Equal(1f, Nitro, 2);
    }

    [Fact]
    public void CheckStationPaysOnceAndAFallCostsFiveSecondsThenRespawnPaysAStationPassed()
    {
        RaceWorld.Start();
        Land();
        MoveTo(250f, 0.6f);
        var line = Gm.mMapManager.checkPointArray[0].gameObject;
        var body = Me.mBikeMovement.gameObject;
        float nitro = Nitro;
        float t = Seconds;
        // Passing a station adds about 20 seconds, seen as 19.3 to 19.5 after 0.6 seconds, plus
        // 0.3 nitro.
        Contact(line, body, "trigger");
        GameWorld.Wait(0.6f);
        Assert.InRange(Seconds - t, 19.3f, 19.5f);
        Assert.Equal(nitro + 0.3f, Nitro, 2);
        t = Seconds;
        // A second pass through the same line adds nothing, and the clock only falls by the
        // elapsed 0.1.
        Contact(line, body, "trigger");
        GameWorld.Wait(0.1f);
        Assert.InRange(t - Seconds, 0.05f, 0.15f);

        float start = Time.time;
        t = Seconds;
        // The rider hitting the road falls off and shows "-5s". After the respawn the clock is 5
        // seconds lower, less the time that passed.
        Contact(Me.mRoleCtrl.gameObject, Road, "collide");
        GameWorld.Wait(0.1f);
        Assert.False(Me.mRoleCtrl.isOnBike);
        Assert.Equal("-5s", Play.Text("PropChangeInfoView/Text"));
        Respawn();
        Assert.Equal(t - 5f - (Time.time - start), Seconds, 1);

        // By x 600 every checkPointArray entry is set again.
        MoveTo(600f);
        Assert.All(Gm.mMapManager.checkPointArray, c => Assert.True(c != null));
        var next = Gm.mMapManager.checkPointArray[0];
        // Falling 5 past the next station respawns the rider there, with a net +15 (20 for the
        // station, less the 5 penalty), and disables that station.
        MoveTo(next.transform.position.x + 5f, 1f);
        start = Time.time;
        t = Seconds;
        Contact(Me.mRoleCtrl.gameObject, Road, "collide");
        Assert.False(Me.mRoleCtrl.isOnBike);
        Respawn();
        Assert.Equal(t + 15f - (Time.time - start), Seconds, 1);
        Assert.False(next.isEnabled);
    }

    [Fact]
    public void PickupsOnTheRidersLaneAddTimeFillNitroAndAddGold()
    {
        RaceWorld.Start();
        Land();
        GameWorld.Wait(0.6f);

        // A clock adds its rewardValue seconds and shows "+" followed by that value.
        var clock = Pickup("TimeClock");
        GoToTrack(clock.GetComponent<TrackMove>().getCurTrack());
        float t = Seconds;
        Take(clock);
        Assert.InRange(Seconds - t, clock.rewardValue - 0.1f, clock.rewardValue);
        Assert.Equal("+" + clock.rewardValue, Play.Text("PickUpRewardView/Text"));

        // A nitro pack adds 0.5, capped at 1.
        var pack = Pickup("NitroPack");
        float nitro = Nitro;
        Take(pack);
        GameWorld.Wait(0.6f);
        Assert.Equal(System.Math.Min(1f, nitro + 0.5f), Nitro, 2);

        var coin = Pickup("GoldCoin");
        // track % 4 + 1 picks another lane (4 wraps to 1), so a trigger from there leaves the coin
        // in place.
        GoToTrack(coin.GetComponent<TrackMove>().getCurTrack() % 4 + 1);
        Contact(coin.gameObject, ShownWheel(true), "trigger");
        GameWorld.Wait(0.05f);
        Assert.True(coin != null);
        GameWorld.Wait(2f);
        int gold = Gold;
        nitro = Nitro;
        // Taken from its own lane, a coin pays 1 gold, shows "+1" and adds 0.01 nitro, capped at
        // 1.
        Take(coin);
        Assert.Equal(gold + 1, Gold);
        Assert.Equal("+1", Play.Text("PickUpRewardView/Text"));
        GameWorld.Wait(0.6f);
        Assert.Equal(System.Math.Min(1f, nitro + 0.01f), Nitro, 3);
    }

    /// <summary>
    /// Storm's x position.
    /// </summary>
    private static float Storm => Gm.sandStormObj.transform.position.x;

    /// <summary>
    /// Positive while the rider is ahead of the storm.
    /// </summary>
    private static float Gap => Me.mRoleCtrl.transform.position.x - Storm;

    private static float IconScale => GameWorld.Get<RectTransform>("StormIcon").localScale.x;

    /// <summary>
    /// Sets only the bike's y, keeping x and z, then waits briefly so the game sees the new height.
    /// </summary>
    private static void Lift(float y)
    {
        var body = Me.mBikeMovement.transform;
        body.position = new Vector3(body.position.x, y, body.position.z);
        GameWorld.Wait(0.05f);
    }

    /// <summary>
    /// The game-end ad config in the save, whose counter the tests read and preset.
    /// </summary>
    private static AdvConfigData EndAds => GameWorld.Save.advDataDict["AdForGameEnd"];

    private static void Swipe(float dy)
    {
        var panel = GameWorld.Find("TouchPanel");
        Vector2 c = panel.transform.position;
        EngineHost.PointerDown(panel, c);
        EngineHost.Drag(panel, c + new Vector2(0f, dy));
        EngineHost.PointerUp(panel, c + new Vector2(0f, dy));
        GameWorld.Wait(0.3f);
    }

    /// <summary>
    /// Skips the revive offer and requires the result within five seconds.
    /// </summary>
    private static void Finish()
    {
        Assert.True(WaitUntil(() => Play.Shown("ReviveView")));
        Assert.True(GameWorld.Click("SkipBtn"));
        Assert.True(WaitUntil(() => Play.Shown("ResultView"), 5f));
    }

    // The fallen rider comes to rest on the road; the game puts it back on its bike.
    private static void Respawn()
    {
        // A second collide contact after 0.4 seconds starts the respawn.
        GameWorld.Wait(0.4f);
        Contact(Me.mRoleCtrl.gameObject, Road, "collide");
        // The rider must be back on the bike within three seconds, with the bike's driver
        // restored.
        Assert.True(WaitUntil(() => Me.mRoleCtrl.isOnBike, 3f));
        Assert.True(Me.mBikeMovement.hasDriver);
        GameWorld.Wait(0.05f);
    }

    // The first pickup of that kind the map laid ahead, riding on until there is one.
    private static PickUpOnCollide Pickup(string kind)
    {
        for (int i = 0; i < 50; i++)
        {
            float x = Me.mRoleCtrl.transform.position.x;
            // The 40 margin behind the rider counts items just reached. Otherwise the helper rides
            // 40 further, up to 50 times, before failing.
            var found = EngineHost.ActiveObjects().Select(go => go.GetComponent<PickUpOnCollide>())
                .FirstOrDefault(p => p != null && p.name.StartsWith(kind) && p.transform.position.x > x - 40f);
            if (found != null)
            {
                return found;
            }
            MoveTo(x + 40f);
        }
        throw new Xunit.Sdk.XunitException("no " + kind + " laid");
    }

    private static void GoToTrack(int track)
    {
        // Slides one lane at a time, rechecking Track after each slide.
        while (Track != track)
        {
            Slide(track > Track ? 100f : -100f);
        }
    }

    private static void Take(PickUpOnCollide item)
    {
        // A pickup is taken only from its own lane, so the player moves there first.
        GoToTrack(item.GetComponent<TrackMove>().getCurTrack());
        Contact(item.gameObject, ShownWheel(true), "trigger");
        GameWorld.Wait(0.05f);
        // Unity's overloaded == treats a destroyed object as null, so this checks that the pickup
        // was removed.
        Assert.True(item == null);
    }

    private static int Gold => int.Parse(Play.Text("Canvas/GoldText"));

    /// <summary>
    /// Works like Play.Art, but with the GameScene art folder prefix.
    /// </summary>
    private static Sprite Art(string name)
    {
        var sprite = new Sprite("pic/UI/GameScene/" + name);
        EngineHost.RegisterResource("pic/UI/GameScene/" + name, sprite);
        return sprite;
    }
}
