// The start: plays the editor's part. It builds each scene from the real classes, wires their fields
// as the editor would, and turns typed commands into clicks and frames of the stand-in engine.
using System;
using System.Globalization;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example
{
    /// <summary>
    /// Length of one simulated frame; Wait turns seconds into whole frames of this size, so
    /// Wait(0.5f) runs 30 frames and Wait(3) runs 180.
    /// </summary>
    public const float Step = 1 / 60f;
    /// <summary>
    /// Name of the last scene Build made; Main prints the player line only while it is Level1, and
    /// the tests read it to follow scene changes.
    /// </summary>
    public static string Scene;

    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Open("Level1");
        // Open's own frame only builds the scene at its end, so this second frame gives the new
        // scripts their Start and first Update before any command is read.
        Host.Frame(Step);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Run returns false for an unknown name, a wrong word count or a coordinate that is
            // not a finite number, and the help line is printed instead.
            if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                Console.WriteLine("commands: click X Y | wait S | load NAME | border | end");
            }
            else if (Scene == "Level1")
            {
                Player player = Player.Instance;
                // These lookups rely on Level1 as Build makes it, with exactly one bar, one
                // background and one music filter, so index 0 is the only match.
                ChargeBar bar = Object.FindObjectsOfType<ChargeBar>()[0];
                Vector3 at = player.transform.position, background = Object.FindObjectsOfType<Parallaxed>()[0].transform.position;
                Console.WriteLine($"player {at.x:0.00} {at.y:0.00} charge {player.Chargeable.Charge:0.0}/{player.Chargeable.ChargeCapacity} space {player.InSpace} carrying {player.Carried != null} revealed {Level.Instance.Revealed} bar {bar.Bar.fillAmount:0.00} {bar.BarFill.fillAmount:0.00} cutoff {Object.FindObjectsOfType<AudioLowPassFilter>()[0].cutoffFrequency:0} background {background.x:0.00} {background.y:0.00} click effect {GameObject.Find("ClickEffect") != null}");
            }
        }
    }

    private static bool Run(string[] words)
    {
        // The name is joined to the word count, so "click 700 500" becomes click3 and "click 700"
        // becomes click2, which matches nothing; the count check also keeps the indexing below
        // inside words.
        string command = words.Length > 0 ? words[0] + words.Length : "";
        float x, y;
        if (command == "click3" && Number(words[1], out x) && Number(words[2], out y)) Click(x, y);
        else if (command == "wait2" && Number(words[1], out x)) Wait(x);
        else if (command == "load2") Loading.Load(words[1]);
        else if (command == "border1") Level.Instance.OnReachedBorder();
        else if (command == "end1") Level.Instance.EndGame();
        else return false;
        return true;
    }

    /// <summary>
    /// TryParse alone accepts NaN and Infinity, so those are turned away as well.
    /// </summary>
    private static bool Number(string text, out float value) => float.TryParse(text, out value) && float.IsFinite(value);

    public static void Open(string scene)
    {
        // Set on every Open, so a handler that a test put in its place is swapped back for Build.
        Host.BuildScene = Build;
        SceneManager.LoadScene(scene);
        Host.Frame(Step);
    }

    public static void Wait(float seconds)
    {
        // The bound is seconds over Step rounded to the nearest whole frame: Wait(Step) runs one
        // frame and Wait(0.2f) runs twelve.
        for (int i = 0; i < Math.Round(seconds / Step); i++) Host.Frame(Step);
    }

    // The left button held for one frame at screen pixel x, y, then let go for one.
    public static void Click(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        // Down is reported only on this frame, because the host copies held into wasHeld at the
        // end of each frame; the second frame lets the release be seen.
        Input.held = true;
        Host.Frame(Step);
        Input.held = false;
        Host.Frame(Step);
    }

    public static void Build(string scene)
    {
        Scene = scene;
        Console.WriteLine("scene " + scene);
        Game game = new GameObject("Game").AddComponent<Game>();
        game.Fade = game.gameObject.AddComponent<Fade>();
        game.Fade.anim = game.gameObject.AddComponent<Animator>();
        game.FollowCam = new GameObject("FollowCam").AddComponent<CinemachineVirtualCamera>();
        game.ClickEffect = new GameObject("ClickEffect");
        // Left inactive so GameObject.Find and FindObjectsOfType skip it, which means a
        // ClickEffect found later is never this object.
        game.ClickEffect.SetActive(false);
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        if (scene == "Loading") new GameObject("Loading").AddComponent<Loading>();
        // Any scene but Level1, such as Loading or the menu, stops here with only the shared
        // objects and, for Loading, its Loading script.
        if (scene != "Level1") return;
        // The player is a solid circle of radius 0.5 while zones and items are triggers; the host
        // pairs two colliders only when at least one is a trigger.
        GameObject player = Circle("Player", 0, 0, 0.5f, false);
        player.tag = "Player";
        player.AddComponent<Chargeable>();
        player.AddComponent<Player>();
        // Home sits on the start point and a second charger six units right, both of radius 2, so
        // a player within 2.5 units of either centre overlaps it.
        Circle("Home", 0, 0, 2, true).AddComponent<Charger>().Home = true;
        Circle("Charger", 6, 0, 2, true).AddComponent<Charger>();
        for (int i = 0; i < 2; i++)
        {
            // Each item starts at the origin and ReturnItem moves it under its Place: i = 0 gives
            // (-4, 0) and i = 1 gives (0, -4).
            Collectable item = Circle("Collectable", 0, 0, 0.75f, true).AddComponent<Collectable>();
            item.Place = new GameObject("Place").AddComponent<Place>();
            item.Place.transform.position = new Vector3(4 * i - 4, -4 * i, 0);
            item.Place.ReturnItem(item);
        }
        new GameObject("Level").AddComponent<Level>().RevealedGraphics = new GameObject("RevealedGraphics");
        new GameObject("EndGameAnimation").AddComponent<Animation>();
        new GameObject("Background").AddComponent<Parallaxed>().m_MovementRatio = 0.8f;
        ChargeBar bar = new GameObject("ChargeBar").AddComponent<ChargeBar>();
        bar.Bar = bar.gameObject.AddComponent<Image>();
        // Both images sit on one object, so they are reached through these fields;
        // GetComponent<Image> would return Bar only.
        bar.BarFill = bar.gameObject.AddComponent<Image>();
        new GameObject("Music").AddComponent<AudioLowPassFilter>().gameObject.AddComponent<MusicDampener>();
    }

    private static GameObject Circle(string name, float x, float y, float radius, bool trigger)
    {
        GameObject circle = new GameObject(name);
        circle.transform.position = new Vector3(x, y, 0);
        CircleCollider2D zone = circle.AddComponent<CircleCollider2D>();
        zone.radius = radius;
        zone.isTrigger = trigger;
        return circle;
    }
}
