// Tests of the menu jobs: first and later launch, sound, free and ad gold, sign-up reward, debug tools, hard race.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Helpers shared by the tests. They capture console output around an action and read UI state by
/// object name through GameWorld and EngineHost.
/// </summary>
internal static class Play
{
    /// <summary>
    /// Sends Console.Out to a fresh StringWriter while act runs, then returns everything written to
    /// it. The finally restores the previous writer even when an assertion inside act throws, so
    /// later output still reaches the real console.
    /// </summary>
    public static string Logged(Action act)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(old);
        }
        return log.ToString();
    }

    /// <summary>
    /// Splits on '\n' and trims each piece, so a "\r\n" ending or surrounding spaces still match.
    /// Only whole lines equal to line are counted; "movie: logo.mp4 (again)" would not count.
    /// </summary>
    public static int Count(string log, string line)
    {
        return log.Split('\n').Count(l => l.Trim() == line);
    }

    public static string Text(string name)
    {
        return GameWorld.Get<Text>(name).text;
    }

    /// <summary>
    /// True only when EngineHost.Find returns an object for name. The tests read a false result as
    /// the object being hidden.
    /// </summary>
    public static bool Shown(string name)
    {
        return EngineHost.Find(name) != null;
    }

    public static bool Enabled(string name)
    {
        return GameWorld.Get<Button>(name).interactable;
    }

    /// <summary>
    /// Registers a new sprite under path before the game loads that path. A later Assert.Same can
    /// then tell whether the game put this exact instance on an image.
    /// </summary>
    public static Sprite Art(string path)
    {
        var sprite = new Sprite(path);
        EngineHost.RegisterResource(path, sprite);
        return sprite;
    }
}

public class MenuTests
{
    [Fact]
    public void FirstLaunchMakesNewPlayerSavedEncryptedAndShowsMenu()
    {
        // First launch with no stored prefs. The half second of waiting lets startup run before
        // the save is inspected.
        string log = Play.Logged(() =>
        {
            GameWorld.Launch();
            GameWorld.Wait(0.5f);
        });
        // A new save owns and uses only Bike6 and Role6, leaves five bikes unbought and starts
        // with zero gold. It holds 14 sign-up entries, and the first is worth 200.
        var save = GameWorld.Save;
        Assert.Equal("Bike6", save.curUsingBikeId);
        Assert.Equal("Role6", save.curUsingRoleId);
        Assert.Equal(new[] { "Bike6" }, save.bikeDataDict.Values.Where(b => b.isBought && b.isInUse).Select(b => b.constId));
        Assert.Equal(new[] { "Role6" }, save.roleDataDict.Values.Where(r => r.isBought && r.isInUse).Select(r => r.constId));
        Assert.Equal(5, save.bikeDataDict.Values.Count(b => !b.isBought));
        Assert.Equal(0, save.goldAmount);
        Assert.Equal(14, save.signUpRewardDataList.Count);
        Assert.Equal(200, save.signUpRewardDataList[0].value);
        // Assert.Equal compares sequences in order, so the two ad config keys must come out of the
        // dictionary in exactly this order.
        Assert.Equal(new[] { "AdForUpgrade", "AdForGameEnd" }, save.advDataDict.Keys);

        // The stored value is the save JSON encrypted with AES in ECB mode with PKCS7 padding,
        // then Base64-encoded. Decrypting it with the same key bytes must give exactly
        // getJsonString(). Changing the key, mode, padding or text encoding on either side breaks
        // this.
        string stored = PlayerPrefs.GetString("PlayerCustomData");
        using (var aes = System.Security.Cryptography.Aes.Create())
        {
            aes.Key = System.Text.Encoding.UTF8.GetBytes("REPLACE_WITH_32_CHAR_AES_KEY____");
            byte[] plain = aes.DecryptEcb(Convert.FromBase64String(stored), System.Security.Cryptography.PaddingMode.PKCS7);
            Assert.Equal(save.getJsonString(), System.Text.Encoding.UTF8.GetString(plain));
        }

        // Count rather than Contains, so playing the logo twice on first launch also fails.
        Assert.Equal(1, Play.Count(log, "movie: logo.mp4"));
        Assert.Equal("logo.mp4", Handheld.lastMovie);
        Assert.False(Play.Shown("BlackBg"));
        Assert.True(Play.Shown("MainMenu/SoundBtn"));
        Assert.False(Play.Shown("DebugBtn"));

        // The art is registered before MainScene loads again, so the images can pick up these
        // exact instances.
        var bike = Play.Art("pic/UI/GarageScene/Bike6");
        var role = Play.Art("pic/UI/GarageScene/Role6");
        var soundOn = Play.Art("pic/UI/MainScene/soundOnBtn");
        // The log is captured afresh: loading MainScene a second time must not replay the logo
        // movie.
        log = Play.Logged(() =>
        {
            EngineHost.LoadScene("MainScene");
            GameWorld.Wait(0.5f);
        });
        Assert.Same(bike, GameWorld.Get<Image>("BikeImg").overrideSprite);
        Assert.Same(role, GameWorld.Get<Image>("RoleImg").overrideSprite);
        Assert.Same(soundOn, GameWorld.Get<Image>("SoundBtn").overrideSprite);
        Assert.DoesNotContain("movie:", log);
    }

    [Fact]
    public void LaterLaunchReadsBackEveryChange()
    {
        // Launch returns the prefs value that Launch(prefs) takes to start again from stored data.
        string prefs = GameWorld.Launch();
        GameWorld.Click("SoundBtn");
        GameWorld.Click("SignUpBtn");
        GameWorld.Click("GetRewardBtn");
        GameWorld.Click("GetGoldBtn");
        GameWorld.Click("FreeGoldBtn");
        GameWorld.Click("GarageBtn");
        GameWorld.Click("SpeedUpgradeBtn");
        GameWorld.Click("OkBtn");
        // The whole save is snapshotted as JSON. Any field that does not survive the relaunch then
        // shows up as a difference, not only the three fields checked next.
        string before = JsonConvert.SerializeObject(GameWorld.Save);
        Assert.False(GameWorld.Save.soundIsOn);
        Assert.Equal(200, GameWorld.Save.goldAmount);
        Assert.Equal(1, GameWorld.Save.getBikeData("Bike6").upgradeInfoDict["speed"]);

        // Relaunching with the value from the first launch still reads back the state after the
        // clicks, so the clicks themselves stored it.
        GameWorld.Launch(prefs);
        Assert.Equal(before, JsonConvert.SerializeObject(GameWorld.Save));
        Assert.Equal("200", Play.Text("MainMenu/GoldInfo/GoldText"));
    }

    [Fact]
    public void SoundButtonFlipsSavesAndSilencesEffects()
    {
        string prefs = GameWorld.Launch();
        // The click sound is registered so that its playback appears in the log as "sound:
        // commonBtnClick".
        EngineHost.RegisterResource("sound/commonBtnClick", new AudioClip("commonBtnClick"));
        var off = Play.Art("pic/UI/MainScene/soundOffBtn");

        // Turning sound off still logs this click once, and the button switches to the soundOffBtn
        // art.
        string log = Play.Logged(() => GameWorld.Click("SoundBtn"));
        Assert.Equal(1, Play.Count(log, "sound: commonBtnClick"));
        Assert.False(GameWorld.Save.soundIsOn);
        Assert.Same(off, GameWorld.Get<Image>("SoundBtn").overrideSprite);

        // With sound off, none of these buttons may log any sound.
        log = Play.Logged(() =>
        {
            GameWorld.Click("GetGoldBtn");
            GameWorld.Click("GetGoldView/CloseBtn");
            GameWorld.Click("SignUpBtn");
        });
        Assert.DoesNotContain("sound:", log);

        // Off survives a relaunch, and switching it back on is stored as well.
        GameWorld.Launch(prefs);
        Assert.False(GameWorld.Save.soundIsOn);
        GameWorld.Click("SoundBtn");
        GameWorld.Launch(prefs);
        Assert.True(GameWorld.Save.soundIsOn);
    }

    [Fact]
    public void FreeGoldCountsDownAndPaysWhenDue()
    {
        // Click returns whether the button accepted the press, so the false results below mean a
        // refused claim.
        GameWorld.Launch();
        GameWorld.Click("GetGoldBtn");
        Assert.Equal("+100", Play.Text("FreeGoldValueText"));
        Assert.Equal("00:00:00", Play.Text("FreeGoldTimeText"));
        // A new player's first free gold is due at once. Claiming it pays 100 and starts a 30
        // second wait, which already reads 00:00:29 because the clock has moved on.
        Assert.True(GameWorld.Click("FreeGoldBtn"));
        Assert.Equal(100, GameWorld.Save.goldAmount);
        Assert.Equal("100", Play.Text("MainMenu/GoldInfo/GoldText"));
        Assert.Equal("00:00:29", Play.Text("FreeGoldTimeText"));
        Assert.False(GameWorld.Click("FreeGoldBtn"));

        // Twenty seconds later 29 has become 09, and ten more reach 00:00:00, so the claim opens
        // again. The second wait is 60 seconds, shown as 00:00:59.
        GameWorld.Wait(20);
        Assert.Equal("00:00:09", Play.Text("FreeGoldTimeText"));
        GameWorld.Wait(10);
        Assert.Equal("00:00:00", Play.Text("FreeGoldTimeText"));
        Assert.True(GameWorld.Click("FreeGoldBtn"));
        Assert.Equal(200, GameWorld.Save.goldAmount);
        Assert.Equal("00:00:59", Play.Text("FreeGoldTimeText"));
    }

    [Fact]
    public void FreeGoldWaitsFollowIntervalsAndWrapAfterSeven()
    {
        string prefs = GameWorld.Launch();
        // Each pass claims once and checks the wait set for the next claim. It then jumps the
        // clock by that wait and relaunches. The eighth wait is 30 again, so the wait list
        // restarts after seven claims.
        foreach (double interval in new double[] { 30, 60, 120, 180, 300, 600, 1200, 30 })
        {
            GameWorld.Click("GetGoldBtn");
            Assert.True(GameWorld.Click("FreeGoldBtn"));
            // The wait is measured from the game's network time. The one second range allows for
            // time passing during the claim.
            double wait = GameWorld.Save.nextFreeGoldTime - GameWorld.Data.mNetWorkTime.curTime;
            Assert.InRange(wait, interval - 1, interval);
            GameWorld.Now = GameWorld.Now.AddSeconds(interval);
            GameWorld.Launch(prefs);
        }
        // Eight claims at 100 each make 800.
        Assert.Equal(800, GameWorld.Save.goldAmount);
    }

    [Fact]
    public void WithoutNetworkTimeFreeGoldAndSignUpStayLocked()
    {
        // Without network time the timer text stays empty and the button refuses the claim.
        GameWorld.Launch(networkTime: false);
        Assert.False(GameWorld.Data.hasGotValidWebTime());
        GameWorld.Click("GetGoldBtn");
        Assert.Equal("", Play.Text("FreeGoldTimeText"));
        Assert.False(GameWorld.Click("FreeGoldBtn"));
        // The handler is also called directly, which shows that the handler itself pays nothing,
        // not only that the button is blocked.
        GameWorld.Get<GetGoldView>("GetGoldView").onGetFreeGoldBtnClicked();
        Assert.Equal(0, GameWorld.Save.goldAmount);

        GameWorld.Click("GetGoldView/CloseBtn");
        GameWorld.Click("SignUpBtn");
        Assert.False(GameWorld.Click("GetRewardBtn"));
        Assert.False(GameWorld.Click("TripleRewardBtn"));
        // The same holds for the sign-up reward: the direct call pays nothing and records no claim
        // date.
        GameWorld.Get<SignUpView>("SignUpView").onGetRewardBtnClicked();
        Assert.Equal(0, GameWorld.Save.goldAmount);
        Assert.False(GameWorld.Save.hasSetLastSignUpRewardDateTime);
    }

    [Fact]
    public void GoldByAdPaysGoldByAdAmountAfterTheAd()
    {
        string prefs = GameWorld.Launch();
        GameWorld.Click("GetGoldBtn");
        // Ad gold pays 200, against 100 for free gold. Each click logs one rewarded ad, and the
        // button stays enabled for further ads.
        Assert.Equal("+200", Play.Text("GoldByAdValueText"));
        string log = Play.Logged(() => Assert.True(GameWorld.Click("GoldByAdBtn")));
        Assert.Equal(1, Play.Count(log, "ad: show rewarded"));
        Assert.Equal(200, GameWorld.Save.goldAmount);
        Assert.Equal("200", Play.Text("MainMenu/GoldInfo/GoldText"));
        Assert.True(Play.Enabled("GoldByAdBtn"));

        // The ad gold is still there after a relaunch.
        GameWorld.Launch(prefs);
        Assert.Equal(200, GameWorld.Save.goldAmount);
    }

    [Fact]
    public void SignUpPaysOneClaimADay()
    {
        string prefs = GameWorld.Launch();
        GameWorld.Click("SignUpBtn");
        Assert.Equal("200", Play.Text("SignUpView/Day1/Content/ValueText"));
        // Day 5's GoldImg carries a sprite named QD_Icon_XZ.
        Assert.Equal("QD_Icon_XZ", GameWorld.Get<Image>("SignUpView/Day5/Content/GoldImg").overrideSprite?.name);
        Assert.False(Play.Shown("SignUpView/Day1/CheckImg"));
        // Claiming day 1 pays 200 and ticks it. For the rest of that day both the plain and the
        // triple claim are refused, even after a relaunch.
        Assert.True(GameWorld.Click("GetRewardBtn"));
        Assert.Equal(200, GameWorld.Save.goldAmount);
        Assert.True(Play.Shown("SignUpView/Day1/CheckImg"));
        Assert.False(GameWorld.Click("GetRewardBtn"));
        Assert.False(GameWorld.Click("TripleRewardBtn"));

        GameWorld.Launch(prefs);
        GameWorld.Click("SignUpBtn");
        Assert.False(GameWorld.Click("GetRewardBtn"));

        // A day later day 1 stays ticked, and the claim pays day 2's 400, taking gold from 200 to
        // 600.
        NextDay(prefs);
        Assert.True(Play.Shown("SignUpView/Day1/CheckImg"));
        Assert.True(GameWorld.Click("GetRewardBtn"));
        Assert.Equal(600, GameWorld.Save.goldAmount);
        Assert.True(Play.Shown("SignUpView/Day2/CheckImg"));
    }

    [Fact]
    public void TripleGoldAfterAdIsTheDaysOnlyClaim()
    {
        string prefs = GameWorld.Launch();
        GameWorld.Click("SignUpBtn");
        // The triple claim logs one rewarded ad and pays three times day 1's 200. It uses up the
        // day, so the plain claim is refused.
        string log = Play.Logged(() => Assert.True(GameWorld.Click("TripleRewardBtn")));
        Assert.Equal(1, Play.Count(log, "ad: show rewarded"));
        Assert.Equal(600, GameWorld.Save.goldAmount);
        Assert.False(GameWorld.Click("GetRewardBtn"));

        GameWorld.Launch(prefs);
        Assert.Equal(600, GameWorld.Save.goldAmount);
        // The next day's plain claim pays day 2's 400: 600 + 400 = 1000.
        NextDay(prefs);
        GameWorld.Click("GetRewardBtn");
        Assert.Equal(1000, GameWorld.Save.goldAmount);
    }

    [Fact]
    public void SignUpWeekGivesBikeAndRiderThenWrapsToReturningWeek()
    {
        // After the first week Bike5 is owned but not ridden, and Role3 is owned while Role6 stays
        // the current rider.
        string prefs = ClaimWeek();
        Assert.True(GameWorld.Save.getBikeData("Bike5").isBought);
        Assert.False(GameWorld.Save.getBikeData("Bike5").isInUse);
        Assert.True(GameWorld.Save.getRoleData("Role3").isBought);
        Assert.Equal("Role6", GameWorld.Save.curUsingRoleId);
        Assert.True(Play.Shown("SignUpView/Day7/CheckImg"));

        // The eighth day starts a returning week with new values: 400 for day 1 and 2000 for day
        // 7. Day 7 shows no RoleImg3 and no ticks carry over. Claiming gives 3200 + 400 = 3600.
        NextDay(prefs);
        Assert.Equal("400", Play.Text("SignUpView/Day1/Content/ValueText"));
        Assert.Equal("2000", Play.Text("SignUpView/Day7/Content/ValueText"));
        Assert.False(Play.Shown("SignUpView/Day7/Content/RoleImg3"));
        Assert.False(Play.Shown("SignUpView/Day1/CheckImg"));
        GameWorld.Click("GetRewardBtn");
        Assert.Equal(3600, GameWorld.Save.goldAmount);

        // Days 2 to 7 of the returning week add 600 up to 2000, so total ends at 3600 + 7100 =
        // 10700.
        int total = 3600;
        foreach (int value in new[] { 600, 800, 1000, 1200, 1500, 2000 })
        {
            NextDay(prefs);
            Assert.True(GameWorld.Click("GetRewardBtn"));
            total += value;
            Assert.Equal(total, GameWorld.Save.goldAmount);
        }
        // A day later the returning week starts over: every CheckImg is gone and day 1 pays 400
        // again.
        NextDay(prefs);
        Assert.Equal("400", Play.Text("SignUpView/Day1/Content/ValueText"));
        Assert.DoesNotContain(EngineHost.ActiveObjects(), o => o.name == "CheckImg");
        Assert.True(GameWorld.Click("GetRewardBtn"));
        Assert.Equal(total + 400, GameWorld.Save.goldAmount);
    }

    [Fact]
    public void DebugToolsAddGoldResetTestAndToggle()
    {
        string prefs = GameWorld.Launch();
        // The debug button and console are hidden, so the tests call the handlers directly on
        // their components.
        Assert.False(Play.Shown("DebugBtn"));
        Assert.False(Play.Shown("GameConsole"));
        var menu = GameWorld.Get<MainMenu>("MainMenu");
        var debug = menu.debugBtn.GetComponent<MyDebugView>();
        debug.onDebugBtnClicked();
        Assert.True(debug.debugView.activeSelf);
        debug.onDebugBtnClicked();
        Assert.False(debug.debugView.activeSelf);

        // From a new save, the add-gold tool gives 2000.
        menu.onAddGoldBtnClicked();
        Assert.Equal(2000, GameWorld.Save.goldAmount);
        menu.onUseKeyboardBtnClicked();
        Assert.True(GameWorld.Data.useKeyboard);
        menu.onUseKeyboardBtnClicked();
        Assert.False(GameWorld.Data.useKeyboard);
        // The movie test plays the logo once, and neither test tool logs anything containing
        // "Error".
        string log = Play.Logged(() =>
        {
            menu.onTestMovBtnClicked();
            menu.onTestAdvBtnClicked();
        });
        Assert.Equal(1, Play.Count(log, "movie: logo.mp4"));
        Assert.DoesNotContain("Error", log);

        var console = GameWorld.Data.mGameConsole;
        console.onConsoleBtnClicked();
        Assert.True(console.consoleView.activeSelf);
        GameWorld.Data.myDebug("one");
        GameWorld.Data.myDebug("two");
        // Each myDebug message is appended to the console text with a trailing newline.
        Assert.Equal("one\ntwo\n", console.mText.text);

        // The added gold was stored. Reset deletes the prefs key, so the next launch builds a new
        // save with zero gold.
        GameWorld.Launch(prefs);
        Assert.Equal(2000, GameWorld.Save.goldAmount);
        GameWorld.Get<MainMenu>("MainMenu").onResetDataBtnClicked();
        Assert.False(PlayerPrefs.HasKey("PlayerCustomData"));
        GameWorld.Launch(prefs);
        Assert.Equal(0, GameWorld.Save.goldAmount);
    }

    [Fact]
    public void HardRaceStoresDifficultyTwoAndLoadsRace()
    {
        GameWorld.Launch();
        // The hard button stores difficulty 2 in PlayerPrefs and loads GameScene, which then has a
        // game manager.
        Assert.True(GameWorld.Click("HardBtn"));
        Assert.Equal(2, PlayerPrefs.GetInt("difficulty"));
        Assert.Equal("GameScene", EngineHost.ActiveSceneName);
        Assert.True(GameWorld.Data.mMyGameManager != null);
    }

    /// <summary>
    /// Claims seven days in a row from a new save and checks the running gold after each: 200, then
    /// +400, +0, +600, +1000, +1000, +0. Days 3 and 7 pay no gold.
    /// </summary>
    private static string ClaimWeek()
    {
        string prefs = GameWorld.Launch();
        GameWorld.Click("SignUpBtn");
        int[] gold = { 200, 600, 600, 1200, 2200, 3200, 3200 };
        for (int day = 0; day < 7; day++)
        {
            // Day 0 uses the sign-up view opened above. Each later day moves the clock forward
            // first.
            if (day > 0)
            {
                NextDay(prefs);
            }
            Assert.True(GameWorld.Click("GetRewardBtn"));
            Assert.Equal(gold[day], GameWorld.Save.goldAmount);
        }
        return prefs;
    }

    /// <summary>
    /// Moves the clock one day on, relaunches from prefs and reopens the sign-up view, so the
    /// caller can claim straight away.
    /// </summary>
    private static void NextDay(string prefs)
    {
        GameWorld.Now = GameWorld.Now.AddDays(1);
        GameWorld.Launch(prefs);
        GameWorld.Click("SignUpBtn");
    }
}
