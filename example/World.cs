// Registers the three scenes and the prefabs the scripts load, as the engine's build would hold them.
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class World
{
    public static string TimeServerUrl;

    public static void Setup(string timeServerUrl)
    {
        TimeServerUrl = timeServerUrl;
        RacePrefabs.Register();
        EngineHost.RegisterScene("MainScene", MenuScenes.BuildMainScene);
        EngineHost.RegisterScene("GarageScene", MenuScenes.BuildGarageScene);
        EngineHost.RegisterScene("GameScene", RaceScene.Build);
    }

    // A device's frames take real time, the host's none: at the start, frames are paced in real time until the clock has its answer.
    public static void WaitForNetworkTime()
    {
        var watch = Stopwatch.StartNew();
        while (!GameDataManager.Instance.mNetWorkTime.hasSetGameStartTime && watch.Elapsed.TotalSeconds < 10)
        {
            Thread.Sleep(16);
            EngineHost.RunFrame();
        }
    }
}
