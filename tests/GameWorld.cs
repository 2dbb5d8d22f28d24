// The tests' start: a fresh world built by example/'s scenes, and the player's and physics engine's moves.
using System;
using System.IO;
using Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// GameWorld and the engine host are static and shared, so the assembly attribute above runs the
/// tests one at a time, and each test starts over with Launch.
/// </summary>
public static class GameWorld
{
    public static readonly TimeServer Server = new TimeServer();
    public static DateTime Now = DateTime.UtcNow;

    static GameWorld()
    {
        // The lambda reads Now on each call, so a test that moves GameWorld.Now changes the time
        // the server gives from then on.
        Server.Clock = () => Now;
    }

    public static string NewPrefs()
    {
        // Only a unique name in the temp folder; no file exists until prefs are first written, and
        // a missing file loads as empty prefs.
        return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
    }

    // A launch of the game on the prefs file (a new one by default); without network time the clock's address refuses.
    public static string Launch(string prefs = null, bool networkTime = true)
    {
        prefs ??= NewPrefs();
        EngineHost.Reset();
        // Static game state is cleared so nothing from an earlier launch carries over.
        GameDataManager.Instance = null;
        GameDataManager.hasPlayedLogoMovie = false;
        EngineHost.PlayerPrefsPath = prefs;
        string url = Server.Url;
        if (!networkTime)
        {
            using (var down = new TimeServer())
            {
                // The server is disposed before its address is ever used.
                url = down.Url;
            }
        }
        World.Setup(url);
        EngineHost.LoadScene("MainScene");
        EngineHost.RunFrame();
        World.WaitForNetworkTime();
        // Returned so a test can launch again on the same saved prefs.
        return prefs;
    }

    public static GameObject Find(string name)
    {
        GameObject obj = EngineHost.Find(name);
        Assert.True(obj != null, "no such object: " + name);
        return obj;
    }

    public static T Get<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }

    public static bool Click(string name)
    {
        bool done = EngineHost.Click(Find(name));
        EngineHost.RunFrame();
        EngineHost.RunFrame();
        return done;
    }

    public static void Wait(float seconds)
    {
        EngineHost.RunFor(seconds);
    }

    public static GameDataManager Data => GameDataManager.Instance;

    public static PlayerCustomData Save => GameDataManager.Instance.mPlayerCustomData;
}
