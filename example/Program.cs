// The host: starts the time server, builds the world, loads MainScene and plays the commands read from standard input.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // Invariant culture keeps the number formatting in Show, and all parsing, independent of
        // the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The argument after --prefs is taken as the prefs path. If --prefs is absent or is the
        // last argument, game.prefs is used.
        int prefs = Array.IndexOf(args, "--prefs");
        EngineHost.PlayerPrefsPath = prefs >= 0 && prefs + 1 < args.Length ? args[prefs + 1] : "game.prefs";
        // With using var, the time server is disposed when Main returns, after standard input
        // ends.
        using var server = new Stubs.TimeServer();
        World.Setup(server.Url);
        EngineHost.LoadScene("MainScene");
        // One frame runs after MainScene loads, before waiting for network time and reading any
        // commands.
        EngineHost.RunFrame();
        World.WaitForNetworkTime();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty or all-space lines give no words and are skipped. A frame runs only when Run
            // returns true, and a second frame follows if that first frame changed the active
            // scene.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var scene = EngineHost.ActiveSceneName;
            if (words.Length > 0 && Run(words))
            {
                EngineHost.RunFrame();
                if (EngineHost.ActiveSceneName != scene)
                {
                    EngineHost.RunFrame();
                }
            }
        }
    }

    /// <summary>
    /// The return value says whether a frame should follow. show, wait and any command shorter than
    /// two words return false. key and every object command return true, even when the object is
    /// not found.
    /// </summary>
    private static bool Run(string[] w)
    {
        if (w[0] == "show")
        {
            Show();
            return false;
        }
        if (w.Length < 2)
        {
            return false;
        }
        switch (w[0])
        {
            case "wait":
                // wait advances time by itself, so Run returns false and Main runs no extra frame.
                EngineHost.RunFor(Num(w, 1));
                return false;
            case "key":
                EngineHost.SetAxis(w[1], Num(w, 2));
                return true;
        }
        var obj = EngineHost.Find(w[1]);
        if (obj == null)
        {
            Console.WriteLine("no such object: " + w[1]);
            return true;
        }
        // With four or more words, words 2 and 3 give the position; otherwise the object's own
        // position is used. For example, "down Knob 10 20" gives (10, 20), and an unparsable
        // number reads as 0.
        var pos = w.Length > 3 ? new Vector2(Num(w, 2), Num(w, 3)) : (Vector2)obj.transform.position;
        switch (w[0])
        {
            case "click":
                EngineHost.Click(obj);
                break;
            case "down":
                EngineHost.PointerDown(obj, pos);
                break;
            case "drag":
                EngineHost.Drag(obj, pos);
                break;
            case "up":
                EngineHost.PointerUp(obj, pos);
                break;
            case "move":
                obj.transform.position = new Vector3(pos.x, pos.y, obj.transform.position.z);
                break;
            case "trigger":
            case "collide":
            case "part":
                // The second object's name is word 2. If it is missing or not found, an error is
                // printed and no message is sent.
                var other = w.Length > 2 ? EngineHost.Find(w[2]) : null;
                if (other == null)
                {
                    Console.WriteLine("no such object: " + (w.Length > 2 ? w[2] : ""));
                    break;
                }
                Contact(obj, other, w[0]);
                break;
        }
        return true;
    }

    // The physics engine's part: two bodies begin to overlap (trigger) or touch (collide), or part; both hear of it.
    public static void Contact(GameObject a, GameObject b, string kind)
    {
        // Each side receives the message with the other object as its partner.
        Send(a, b, kind);
        Send(b, a, kind);
    }

    /// <summary>
    /// For trigger and collide, the kind alone decides the message family. For part, the trigger
    /// family is chosen if either collider is a trigger. Triggers receive the other Collider2D,
    /// collisions a new Collision2D built from both. Enter is followed at once by Stay, and part
    /// sends only Exit. For example, "part Bike Coin", where Coin's collider is a trigger, sends
    /// OnTriggerExit2D to both objects.
    /// </summary>
    private static void Send(GameObject to, GameObject from, string kind)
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

    /// <summary>
    /// TryParse leaves value at 0 when parsing fails, and an index past the end parses the empty
    /// string, so any missing number reads as 0.
    /// </summary>
    private static float Num(string[] w, int i)
    {
        float.TryParse(i < w.Length ? w[i] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
        return value;
    }

    /// <summary>
    /// Prints the active scene name and then one line per matching component on each active object.
    /// These are enabled texts, enabled buttons (marked when not interactable), slider values,
    /// images not on a button, and objects with TrackMove, whose x position and current lane are
    /// printed.
    /// </summary>
    private static void Show()
    {
        Console.WriteLine(EngineHost.ActiveSceneName);
        foreach (var go in EngineHost.ActiveObjects())
        {
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                Console.WriteLine(go.name + ": " + text.text);
            }
            var btn = go.GetComponent<Button>();
            if (btn != null && btn.enabled)
            {
                Console.WriteLine("[" + go.name + "]" + (btn.interactable ? "" : " (disabled)"));
            }
            var slider = go.GetComponent<Slider>();
            if (slider != null && slider.enabled)
            {
                Console.WriteLine(go.name + " = " + slider.value);
            }
            var img = go.GetComponent<Image>();
            if (img != null && img.enabled && btn == null)
            {
                var pic = img.overrideSprite;
                // The sprite name is printed only when an override sprite is set. Fill is printed
                // only below 1, with up to two decimals, so 0.456 prints as fill 0.46.
                Console.WriteLine("(" + go.name + ")" + (pic != null ? " " + pic.name : "") + (img.fillAmount < 1f ? " fill " + img.fillAmount.ToString("0.##") : ""));
            }
            var lane = go.GetComponent<TrackMove>();
            if (lane != null)
            {
                var parent = go.transform.parent;
                Console.WriteLine("{" + (parent != null ? parent.name + "/" : "") + go.name + " x=" + go.transform.position.x.ToString("0.#") + " lane=" + lane.getCurTrack() + "}");
            }
        }
    }
}
