/*
 * Checks each game behaviour end to end: a test opens Level1 through the example's builder, moves
 * the player by clicks or by placing it, advances time in whole frames with Wait, and reads the
 * scripts' state. Static state such as Player.Instance, Level.Home, Loading.InProgress,
 * Host.BuildScene and the console writer lives on between tests, which is why the assembly runs
 * them one at a time and why some tests reset a value before relying on it. Opening a scene clears
 * the previous objects, so no object carries from one test to the next.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static Example;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job, run through the example's own scenes and the stand-in engine's frames.
public class JobTests
{
    private static void Start()
    {
        Open("Level1");
        Wait(Step);
    }

    private static void Put(Vector3 position)
    {
        Player.Instance.transform.position = position;
        Wait(Step);
    }

    [Fact]
    public void LevelStartsCountingItsCollectables()
    {
        Open("Level1");
        // Set after the build but before the scripts' first frame, so the checks below show that
        // starting the level clears both.
        Game.Instance.Fade.anim.SetBool("fade", true);
        Loading.InProgress = true;
        Wait(Step);
        Assert.Equal(90, Level.Instance.MaxCapacity);
        Assert.False(Level.Instance.Revealed);
        Assert.Null(GameObject.Find("RevealedGraphics"));
        Assert.False(Game.Instance.Fade.anim.GetBool("fade"));
        Assert.False(Loading.InProgress);

        Open("Level1");
        // A deactivated Place hides its parented item from FindObjectsOfType, since live needs
        // every parent active, so the level starts as though no item is left.
        foreach (Collectable item in Object.FindObjectsOfType<Collectable>()) item.Place.gameObject.SetActive(false);
        Wait(Step);
        Assert.True(Level.Instance.Revealed);
        Assert.NotNull(GameObject.Find("RevealedGraphics"));
        Assert.Equal(50, Level.Instance.MaxCapacity);
    }

    [Fact]
    public void PlayerWalksToAClick()
    {
        Start();
        // The camera is at the origin, so pixel (700, 500) maps to world ((700 - 400) / 100, (500
        // - 300) / 100) = (3, 2).
        Click(700, 500);
        Assert.NotNull(GameObject.Find("ClickEffect"));
        Wait(3);
        Vector3 at = Player.Instance.transform.position, view = Camera.main.transform.position;
        Assert.InRange((at - new Vector3(3, 2, 0)).magnitude, 0, Player.Instance.NearTargetLimit);
        // The follow camera copies the target's x and y in LateUpdate, so they match exactly, not
        // just nearly.
        Assert.Equal((at.x, at.y), (view.x, view.y));
        Assert.NotNull(GameObject.Find("ClickEffect"));
        Wait(1);
        Assert.Null(GameObject.Find("ClickEffect"));
        Assert.Equal(at, Player.Instance.transform.position);
    }

    [Fact]
    public void ZonesChargeAndSpaceDrains()
    {
        Start();
        Chargeable energy = Player.Instance.Chargeable;
        // Home is static and may remain from an earlier test, so it is cleared to show that the
        // right-hand charger does not set it.
        Level.Home = null;
        Put(new Vector3(6, 0, 0));
        energy.Charge = 10;
        Wait(1);
        // One second in the (6, 0) charger at 20 a second takes the charge from 10 to 30.
        Assert.Equal(30, energy.Charge, 1);
        Assert.Null(Level.Home);
        Put(Vector3.zero);
        Wait(2);
        // Two seconds at Home would add 40, yet the charge stops at exactly 50.
        Assert.Equal(50, energy.Charge);
        Assert.Equal("Home", Level.Home.name);
        // (0, 3) is 3 units from Home's centre, beyond the 2 + 0.5 reach, and farther still from
        // the other charger, so the player is in space and loses 10 a second.
        Put(new Vector3(0, 3, 0));
        float charge = energy.Charge;
        Wait(1);
        Assert.Equal(charge - 10, energy.Charge, 1);
        Assert.True(Player.Instance.InSpace);
    }

    [Fact]
    public void RunningOutOfEnergySendsThePlayerHome()
    {
        Start();
        Collectable item = Object.FindObjectsOfType<Collectable>()[0];
        // Pixel (0, 300) maps to world (-4, 0), where the first item's Place put it.
        Click(0, 300);
        Wait(2);
        Assert.Same(item, Player.Instance.Carried);
        Assert.Equal(0.5f, item.transform.localScale.x);
        // With charge 1 the walk toward pixel (0, 0), world (-4, -3), runs dry within the second;
        // the player is back at the origin with 50 and the item is back at its Place.
        Player.Instance.Chargeable.Charge = 1;
        Click(0, 0);
        Wait(1);
        Assert.Equal(Vector3.zero, Player.Instance.transform.position);
        Assert.Equal(50, Player.Instance.Chargeable.Charge);
        Assert.Null(Player.Instance.Carried);
        Assert.Same(item.Place.transform, item.transform.parent);
        Assert.Equal(item.Place.transform.position, item.transform.position);
        Assert.Equal(Vector3.one, item.transform.localScale);
    }

    [Fact]
    public void CollectingEveryItemRevealsTheLevel()
    {
        Start();
        Collectable[] items = Object.FindObjectsOfType<Collectable>();
        Put(items[0].transform.position);
        Player.Instance.Chargeable.Charge = 0;
        Wait(Step);
        Put(items[1].transform.position);
        Assert.False(Level.Instance.Revealed);
        Put(items[0].transform.position);
        Assert.True(Level.Instance.Revealed);
        Assert.NotNull(GameObject.Find("RevealedGraphics"));
        // Both chargers were built with radius 2, so 100 is fifty times larger.
        Assert.All(Object.FindObjectsOfType<Charger>(), charger => Assert.Equal(100, charger.GetComponent<CircleCollider2D>().radius));
        // (500, 0) lies beyond every 100-unit zone, yet the charge holds and InSpace is false:
        // once revealed, open space no longer drains.
        Put(new Vector3(500, 0, 0));
        float charge = Player.Instance.Chargeable.Charge;
        Wait(1);
        Assert.Equal(charge, Player.Instance.Chargeable.Charge);
        Assert.False(Player.Instance.InSpace);
    }

    [Fact]
    public void BorderLogsOnlyOnceRevealed()
    {
        Start();
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        Level.Instance.OnReachedBorder();
        Assert.DoesNotContain("Border Reached", log.ToString());
        Level.Instance.Revealed = true;
        Level.Instance.OnReachedBorder();
        Assert.Contains("Border Reached", log.ToString());
    }

    [Fact]
    public void TheEndReturnsToTheMenu()
    {
        Start();
        List<string> scenes = new List<string>();
        Host.BuildScene = scene =>
        {
            scenes.Add(scene);
            Build(scene);
        };
        Level.Instance.EndGame();
        Assert.False(Player.Instance.Controls);
        Assert.True(GameObject.Find("EndGameAnimation").GetComponent<Animation>().isPlaying);
        // Nothing is loading 8.9 seconds after the end, and within a further 3.2 seconds the
        // Loading scene and then the menu have been built.
        Wait(8.9f);
        Assert.False(Loading.InProgress);
        Wait(3.2f);
        Assert.Equal(new[] { "Loading", "Level0_Menu" }, scenes);
    }

    [Fact]
    public void LoadingFadesThroughTheLoadingScene()
    {
        Start();
        Loading.Load("Level1");
        Assert.True(Game.Instance.Fade.anim.GetBool("fade"));
        Click(700, 500);
        Assert.Equal(Vector3.zero, Player.Instance.transform.position);
        // Level1 is still up after 1.9 seconds, the Loading scene by 2.1, and Level1 again by 3.1
        // with loading finished.
        Wait(1.9f);
        Assert.Equal("Level1", Scene);
        Wait(0.2f);
        Assert.Equal("Loading", Scene);
        Wait(1);
        Assert.Equal("Level1", Scene);
        Assert.False(Loading.InProgress);
    }

    [Fact]
    public void ChargeBarMovesHalfABarASecond()
    {
        Start();
        ChargeBar bar = Object.FindObjectsOfType<ChargeBar>()[0];
        bar.Bar.fillAmount = 1;
        bar.BarFill.fillAmount = 0;
        // Each image moves half its full range a second, so in 0.5 s Bar drops from 1 to 0.75 and
        // BarFill rises from 0 to 0.25.
        Wait(0.5f);
        Assert.Equal(0.75, bar.Bar.fillAmount, 3);
        Assert.Equal(0.25, bar.BarFill.fillAmount, 3);
        Put(new Vector3(0, 3, 0));
        Wait(2);
        Assert.Equal(50 / 90f, bar.Bar.fillAmount, 3);
        Assert.Equal(Player.Instance.Chargeable.Charge / 90, bar.BarFill.fillAmount, 3);
    }

    [Fact]
    public void MusicIsMuffledInSpace()
    {
        Start();
        AudioLowPassFilter music = Object.FindObjectsOfType<AudioLowPassFilter>()[0];
        Put(new Vector3(0, 3, 0));
        Wait(0.2f);
        Assert.InRange(music.cutoffFrequency, 600, 4900);
        Wait(2);
        Assert.Equal(500, music.cutoffFrequency, 0);
        Put(Vector3.zero);
        Wait(3);
        Assert.Equal(5000, music.cutoffFrequency, 0);
    }

    [Fact]
    public void BackgroundMovesPartOfTheCameraTravel()
    {
        Start();
        Parallaxed background = Object.FindObjectsOfType<Parallaxed>()[0];
        Put(new Vector3(10, 5, 0));
        Wait(Step);
        // The camera travels (10, 5) with the player and the background keeps 1 - 0.8 = 0.2 of
        // that, ending at (2, 1).
        float share = 1 - background.m_MovementRatio;
        Assert.Equal(10 * share, background.transform.position.x, 3);
        Assert.Equal(5 * share, background.transform.position.y, 3);
    }

    [Fact]
    public void UtilsAnglesPicksAndTransforms()
    {
        // (1, 0) gives π / 2 radians and (0, -1) gives 180 degrees, and Clamp maps 270 to -90 and
        // -270 to 90.
        Assert.Equal(Mathf.PI / 2, Utils.Vector2AngleRad(new Vector2(1, 0)), 5);
        Assert.Equal(180, Utils.Vector2Angle(new Vector2(0, -1)), 3);
        Assert.Equal(-90, Utils.Clamp(270));
        Assert.Equal(90, Utils.Clamp(-270));
        Assert.Equal(7, Utils.randomItem(new[] { 7 }));
        string[] names = { "a", "b", "c" };
        float[] weights = { 1, 0, 3 };
        // With weights 1, 0 and 3, a draw of 0.2 picks a and 0.3 picks c, so the zero-weight b is
        // passed over.
        Assert.Equal("a", Utils.randomItem(names, weights, 0.2f));
        Assert.Equal("c", Utils.randomItem(names, weights, 0.3f));

        Transform root = new GameObject("Root").transform;
        GameObject folder = new GameObject("A"), template = new GameObject("B");
        folder.transform.SetParent(root);
        folder.transform.position = Vector3.one;
        template.transform.SetParent(folder.transform);
        Assert.Same(template.transform, Utils.GetByPath(new[] { "A", "missing", "B" }, root));
        template.SetActive(false);
        // The copy of an inactive template is active, since Find returns it rather than the
        // template, and sits under the same parent at the same world position.
        GameObject copy = Utils.duplicate(template);
        Assert.Same(copy, GameObject.Find("B"));
        Assert.Same(folder.transform, copy.transform.parent);
        Assert.Equal(template.transform.position, copy.transform.position);
    }
}
