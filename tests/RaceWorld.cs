// Race helpers: start a race from the main menu, play the physics engine's contacts and read what the race shows.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Program;

public static class RaceWorld
{
    public static MyGameManager Gm => GameDataManager.Instance.mMyGameManager;

    public static PlayerControl Me => Gm.mainRolePlayerCtrl;

    // A race from the main menu on a fresh save, past the countdown; the tutorial is marked done unless asked for.
    public static string Start(string button = "NormalBtn", bool tutorial = false, float wait = 3.5f)
    {
        string prefs = GameWorld.Launch();
        if (!tutorial)
        {
            GameWorld.Save.allTutorFinished = true;
            GameWorld.Data.savePlayerCustomData();
        }
        GameWorld.Click(button);
        GameWorld.Wait(wait);
        return prefs;
    }

    public static GameObject Wheel(bool left)
    {
        return (left ? Me.mBikeMovement.mLeftWheelRigidBody : Me.mBikeMovement.mRightWheelRigidBody).gameObject;
    }

    public static GameObject ShownWheel(bool left)
    {
        return (left ? Me.mBikeDisplay.mLeftWheelSR : Me.mBikeDisplay.mRightWheelSR).gameObject;
    }

    public static GameObject Road => GameWorld.Find("Map/RoadSeg");

    public static void Land()
    {
        Contact(Wheel(true), Road, "collide");
        Contact(Wheel(false), Road, "collide");
        GameWorld.Wait(0.05f);
    }

    public static void TakeOff()
    {
        Contact(Wheel(true), Road, "part");
        Contact(Wheel(false), Road, "part");
        GameWorld.Wait(0.05f);
    }

    public static void Press(string button, float seconds)
    {
        var obj = GameWorld.Find(button);
        EngineHost.PointerDown(obj, obj.transform.position);
        GameWorld.Wait(seconds);
        EngineHost.PointerUp(obj, obj.transform.position);
        GameWorld.Wait(0.05f);
    }

    // A joystick slide from its centre by dy screen points, released there.
    public static void Slide(float dy)
    {
        var stick = GameWorld.Find("JoyStick");
        Vector2 c = stick.transform.position;
        EngineHost.PointerDown(stick, c);
        EngineHost.Drag(stick, c + new Vector2(0f, dy));
        GameWorld.Wait(0.05f);
        EngineHost.PointerUp(stick, c + new Vector2(0f, dy));
        GameWorld.Wait(0.3f);
    }

    public static bool WaitUntil(System.Func<bool> done, float most = 120f)
    {
        for (float t = 0f; t < most; t += 1f / 60f)
        {
            if (done())
            {
                return true;
            }
            EngineHost.RunFrame();
        }
        return done();
    }

    public static List<PlayerControl> Riders()
    {
        return EngineHost.ActiveObjects().Select(go => go.GetComponent<PlayerControl>()).Where(r => r != null).ToList();
    }

    // What the nitro gauge shows, 0 to 1.
    public static float Nitro => GameWorld.Get<SpriteRenderer>("NitroBar").material.GetFloat("_HeatBar");

    public static float Seconds => float.Parse(Play.Text("TimeText").Replace('\'', '.'), System.Globalization.CultureInfo.InvariantCulture);

    public static int Track => Me.mBikeMovement.getCurTrack();

    // Puts the rider and its bike at x on the road, as the physics engine would carry them.
    public static void MoveTo(float x, float wait = 0.05f)
    {
        foreach (var t in new[] { Me.mRoleCtrl.transform, Me.mBikeMovement.transform })
        {
            var p = t.position;
            t.position = new Vector3(x, p.y, p.z);
        }
        GameWorld.Wait(wait);
    }
}
