// Race helpers: start a race from the main menu, play the physics engine's contacts and read what the race shows.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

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

    public static GameObject Shown(bool left)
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

    // As the host's contact command: each party gets the begin (and stay) message, or the part message.
    public static void Contact(GameObject a, GameObject b, string kind)
    {
        Send(a, b, kind);
        Send(b, a, kind);
    }

    static void Send(GameObject to, GameObject from, string kind)
    {
        var own = to.GetComponent<Collider2D>();
        var other = from.GetComponent<Collider2D>();
        bool trigger = kind == "trigger" || kind == "part" && (own != null && own.isTrigger || other != null && other.isTrigger);
        object arg = trigger ? other : new Collision2D(other, own);
        string prefix = trigger ? "OnTrigger" : "OnCollision";
        if (kind == "part")
        {
            to.SendMessage(prefix + "Exit2D", arg);
            return;
        }
        to.SendMessage(prefix + "Enter2D", arg);
        to.SendMessage(prefix + "Stay2D", arg);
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

    public static bool Visible(string name)
    {
        return EngineHost.Find(name) != null;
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

    public static System.Collections.Generic.List<PlayerControl> Riders()
    {
        var list = new System.Collections.Generic.List<PlayerControl>();
        foreach (var go in EngineHost.ActiveObjects())
        {
            var rider = go.GetComponent<PlayerControl>();
            if (rider != null)
            {
                list.Add(rider);
            }
        }
        return list;
    }

    // What the nitro gauge shows, 0 to 1.
    public static float Nitro => GameWorld.Get<SpriteRenderer>("NitroBar").material.GetFloat("_HeatBar");

    public static string Logged(System.Action act)
    {
        var old = System.Console.Out;
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        try
        {
            act();
        }
        finally
        {
            System.Console.SetOut(old);
        }
        return log.ToString();
    }

    public static string Text(string name)
    {
        return GameWorld.Get<Text>(name).text;
    }

    public static float Seconds => float.Parse(Text("TimeText").Replace('\'', '.'), System.Globalization.CultureInfo.InvariantCulture);

    public static int Track => Me.mBikeMovement.getCurTrack();

    public static T Field<T>(object obj, string name)
    {
        return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
    }

    // Puts the rider and its bike at x on the road, as the physics engine would carry them.
    public static void MoveTo(float x)
    {
        foreach (var t in new[] { Me.mRoleCtrl.transform, Me.mBikeMovement.transform })
        {
            var p = t.position;
            t.position = new Vector3(x, p.y, p.z);
        }
        GameWorld.Wait(0.05f);
    }
}
