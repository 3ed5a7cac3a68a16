/*
 * Drives the booted game through Xunit facts: Host taps, drags and keys, and the simulated hub
 * named Red supplies tag colors and motor readings. The assertions check screen text, scene
 * objects, SwfClip sequences, motor power and tacho counts. Each fact starts from GameBoot,
 * optionally connecting Red. Launch then taps into an activity and, in the frame its scene becomes
 * active, runs a placement callback that builds the minigame's objects with Place. Place fills
 * private fields by reflection before the component wakes. Lookups go by GameObject names such as
 * "Curtain(Clone)", so renamed objects break these tests.
 */
using System;
using System.Linq;
using System.Reflection;
using Core.Interface;
using FTRuntime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;
using Xunit;
using ZenvaRio;

/// <summary>
/// Activities and minigames, through the game as it boots, with a simulated hub named Red. Scenes are empty here, so
/// a test places a minigame's scene objects (its component, land and camera parts) as its scene would.
/// </summary>
public class MinigameTests
{
    /// <summary>
    /// Module lookups through GameEngine; the expression-bodied properties below query again on
    /// every read, so each read returns whatever module GameEngine returns at that moment.
    /// </summary>
    static T Module<T>() where T : IBaseModule => GameEngine.Module<T>();

    static ITrainControllerModule Train => Module<ITrainControllerModule>();
    static IMinigameModule Minigames => Module<IMinigameModule>();
    /// <summary>
    /// The camera rig's Z, which the journey and land tests use as the origin for positions ahead
    /// of the train.
    /// </summary>
    static float CameraZ => Module<ICameraModule>().CamerasPositionZ;

    /// <summary>Launch to home, then Start: the activity types, with the device prompt closed or used to connect Red.</summary>
    static void BootToActivityTypes(bool connectHub)
    {
        GameBoot.ToDevicePrompt();
        // With a hub, the device prompt is used to tap Red in; without one, ExitButton closes it,
        // and the train stays fake.
        if (connectHub)
        {
            GameBoot.ConnectHub("Red");
            Host.Wait(4);
        }
        else
            Assert.True(Host.Click("ExitButton"));
        Host.Wait(1);
    }

    /// <summary>Taps an activity type (unless null: the list is shown), then an activity; once its scene is loaded,
    /// <paramref name="place"/> puts its objects in.</summary>
    static void Launch(string type, string activity, Action place = null)
    {
        // A null type skips the type tap, for callers already on an activity list, as after Exit.
        if (type != null)
        {
            Assert.True(Host.Click(type));
            Host.Wait(1);
        }
        Assert.True(Host.Click(activity));
        // Remembers the scene before the tap so the loop can tell when the activity's scene has
        // replaced it.
        var scene = SceneManager.GetActiveScene().name;
        // Steps at most 150 frames, stopping as soon as the active scene name differs from the
        // remembered one.
        for (var i = 0; i < 150 && SceneManager.GetActiveScene().name == scene; i++)
        {
            // Queued after the scene load of the next frame, before the game's own code runs in it.
            Host.NextFrame(() => { if (SceneManager.GetActiveScene().name != scene) place?.Invoke(); });
            Host.Step();
        }
        Host.Wait(1);
        // If the scene never changed within the 150 frames, this is where the test fails.
        Assert.Contains("ActivityHudScreen", Host.Screen());
    }

    /// <summary>
    /// Each tuple names a private instance field; GetField returns null for a public or misspelled
    /// name, and SetValue then throws NullReferenceException.
    /// </summary>
    static T Place<T>(params (string field, object value)[] fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // Created inactive so the component's Awake and OnEnable run only at SetActive(true),
        // after the fields below are filled.
        go.SetActive(false);
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// A LandCreator built from the Land prefab in Resources, with amount pieces (8 by default)
    /// made by the given strategy.
    /// </summary>
    static LandCreator PlaceLand(LandCreator.CreationStrategy strategy, int amount = 8) => Place<LandCreator>(
        ("prefab", Resources.Load<GameObject>("Minigames/Land/Land")), ("amount", amount), ("creationStrategy", strategy));

    /// <summary>The journey scene: the minigame, the land, the curved world around the rig and the animated scenery.</summary>
    static void PlaceJourney()
    {
        Place<MinigameTypeJourney>();
        PlaceLand(LandCreator.CreationStrategy.Duplicate);
        Place<CurvedWorldInitializer>();
        // The scenery animator is a new GameObject with an Animator and no controller assigned.
        Place<EnvironmentAnimation>(("animator", new GameObject("Scenery").AddComponent<Animator>()));
    }

    static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>
    /// Find returns null for an absent name, so reading the sequence then throws instead of
    /// returning a value.
    /// </summary>
    static string Sequence(string name) => Find(name).GetComponent<SwfClip>().sequence;

    /// <summary>
    /// For "Yellow" this reads the active state of Tags/Yellow/Highlight.
    /// </summary>
    static bool Highlighted(string tag) => Find("Tags").transform.Find(tag + "/Highlight").gameObject.activeSelf;

    [Fact]
    public void AnActivityIsChosenWithComingSoonTypesDisabledAndChineseContentFiltered()
    {
        BootToActivityTypes(false);
        // Screen text lists an item as its name, its quoted label and "(disabled)", so a disabled
        // type is checked both by text and by Click returning false.
        Assert.Contains("[ActivityTypeItem(Clone)] \"Soon\" (disabled)", Host.Screen());
        Assert.False(Host.Click("Soon"));

        Assert.True(Host.Click("Music"));
        Host.Wait(1);
        var screen = Host.Screen();
        Assert.Contains("ActivitySelectionScreen", screen);
        Assert.Contains("\"IconBackground / Band\"", screen);
        Assert.Contains("\"IconBackground / Songs\"", screen);
        Assert.DoesNotContain("ChineseSongs", screen);

        // The teacher's content switch rebuilds the list.
        Module<ISaveModule>().ChineseContent = true;
        // Songs and ChineseSongs swap: with the flag on, the list holds the Chinese entry and no
        // plain "/ Songs" label.
        GameEngine.OnChangeChineseContent();
        Host.Wait(0.1f);
        screen = Host.Screen();
        Assert.Contains("\"IconBackground / ChineseSongs\"", screen);
        Assert.DoesNotContain("/ Songs\"", screen);

        // Back leaves the activity list for the activity types, where "Journey" is listed again.
        Assert.True(Host.Click("BackButton"));
        Host.Wait(1);
        Assert.Contains("\"Journey\"", Host.Screen());
        Assert.DoesNotContain("ActivitySelectionScreen", Host.Screen());
    }

    [Fact]
    public void AnActivityLaunchesBehindTheTransitionAndBackReturnsToTheListWithTheMenuMusic()
    {
        BootToActivityTypes(false);
        Launch("Journey", "Farm", PlaceJourney);
        var minigame = UnityEngine.Object.FindObjectOfType<MinigameTypeJourney>();
        Assert.Same(minigame, Minigames.CurrentMinigame);
        Assert.Equal("JourneyFarm", Minigames.CurrentConfig.MinigameId);
        Assert.Equal("Journey", SceneManager.GetActiveScene().name);
        Assert.True(Train.IsFakeTrain);
        // Assert.False on a Unity object uses its bool conversion, which is false when the object
        // is absent or destroyed; here the transition's screen object is gone.
        Assert.False(Find("TransitionScreen(Clone)/CanvasObject/Screen"));

        Exit();
        var screen = Host.Screen();
        Assert.Contains("\"IconBackground / Farm\"", screen);
        Assert.DoesNotContain("ActivityHudScreen", screen);
        // The same conversion shows the minigame component was destroyed with its scene, while the
        // module has also cleared its reference.
        Assert.False(minigame);
        Assert.Null(Minigames.CurrentMinigame);
        Assert.False(Train.IsFakeTrain);
        Assert.True(Find("Music").GetComponent<AudioSource>().isPlaying);

        // A launch cheat from the panel does the same.
        Host.HoldKey(KeyCode.LeftAlt, true);
        Host.PressKey(KeyCode.C);
        Host.Step();
        Host.HoldKey(KeyCode.LeftAlt, false);
        // Pages through at most five categories until the MathCount entry is on screen; Click
        // results are not checked until the assert below.
        for (var i = 0; i < 5 && !Host.Screen().Contains("Launch MathCount"); i++)
            Host.Click("NextCategoryButton");
        Assert.True(Host.Click("Launch MathCount"));
        Host.Wait(3);
        Assert.Equal("Math", SceneManager.GetActiveScene().name);
        Assert.Contains("ActivityHudScreen", Host.Screen());
        Assert.NotNull(Find("ActivityHudMathPanel(Clone)"));

        // Home plays the same music, so going home after a minigame does not play it twice.
        Exit();
        Assert.True(Find("Music").GetComponent<AudioSource>().isPlaying);
        // Two Backs go from the activity list to the activity types, then to home.
        for (var i = 0; i < 2; i++)
        {
            Assert.True(Host.Click("BackButton"));
            Host.Wait(3);
        }
        Assert.True(GameBoot.UI.IsViewRevealed(typeof(HomeScreen)));
        // Exactly one AudioSource is playing, so home did not start its music a second time.
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)), a => ((AudioSource)a).isPlaying);
    }

    /// <summary>
    /// Back from the activity HUD, with four seconds for the scene to unload and the list to
    /// return.
    /// </summary>
    static void Exit()
    {
        Assert.True(Host.Click("BackButton"));
        Host.Wait(4);
    }

    [Fact]
    public void TheHudDrivesTheHubThroughItsMinigameAndShowsTheMinigamesTags()
    {
        // The fake train, used while no hub is connected, ignores the move buttons.
        BootToActivityTypes(false);
        Launch("Music", "Band", () => Place<MinigameTypeMusic>());
        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(0.5f);
        // With no hub connected, Forward leaves the fake train's speed at 0.
        Assert.Equal(0, Train.CurrentSpeed);
        Exit();

        GameBoot.ConnectHub("Red");
        Host.Wait(4);
        // Exit returned to the Music list, so Band is tapped without choosing a type.
        Launch(null, "Band", () => Place<MinigameTypeMusic>());
        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(0.5f);
        // Forward drives Red's motor at power 45, and Stop brings it back to 0.
        Assert.Equal(45, SimulatedHubs.MotorPower("Red"));
        Assert.True(Host.Click("StopButton"));
        Host.Wait(0.2f);
        Assert.Equal(0, SimulatedHubs.MotorPower("Red"));
        Assert.True(Host.Click("HornButton"));
        // The horn reaches the hub as the Sound4 index, found among the sounds Red recorded.
        Assert.Contains((int)LEGOSoundPlayer.LESoundPlayerSound.Sound4, SimulatedHubs.Sounds("Red"));

        Exit();
        // One more Back reaches the activity types so Journey can be chosen.
        Assert.True(Host.Click("BackButton"));
        Host.Wait(1);
        Launch("Journey", "Farm", () => Place<MinigameTypeJourney>());
        // A Yellow reading highlights only the Yellow tag in the Tags panel.
        SimulatedHubs.TagColor("Red", (int)ColorTag.Yellow);
        Host.Wait(0.2f);
        Assert.True(Highlighted("Yellow"));
        Assert.False(Highlighted("Blue"));
    }

    [Fact]
    public void MathMovesTheWheelsNumberOfStepsByTachoAndTheWatchdogStopsAStuckTrain()
    {
        BootToActivityTypes(true);
        Launch("Math", "Count", () => Place<MinigameTypeMath>());
        // A quarter turn of the wheel picks 2.
        Assert.True(Host.Drag("Disc", new Vector2(-100, 100), new Vector2(100, 0)));
        Assert.True(Find("MathWheel"));
        // The half-second wait lets the wheel's choice settle before the tacho count is sampled.
        Host.Wait(0.5f);
        var start = Train.ToyTrainTachoWheelCount;
        var icon = Find("ForwardButton").GetComponent<Image>();
        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(1);
        Assert.True(SimulatedHubs.MotorPower("Red") > 0);
        // While the move runs, the Forward icon is dimmed to alpha 0.4; it returns to 1 when the
        // move ends.
        Assert.Equal(0.4f, icon.color.a);
        // Each step plays its numbered sound.
        Assert.True(GameBoot.RunUntil(() => Find("Math_1"), 3));
        Assert.True(GameBoot.RunUntil(() => Find("Math_2"), 3));
        Host.Wait(1);
        Assert.Equal(0, SimulatedHubs.MotorPower("Red"));
        // Two steps moved the tacho count by 20 to 22; the characters test sees 10 to 11 for one
        // track piece.
        Assert.InRange(Train.ToyTrainTachoWheelCount - start, 20, 22);
        Assert.Equal(1, icon.color.a);

        // Held still mid-move, the count stops and the move is given up.
        Assert.True(Host.Click("BackwardButton"));
        Host.Wait(1);
        // Red's wheels are held still mid-move; 1.5 seconds later power is 0, the event flag is
        // cleared and the icon is restored.
        SimulatedHubs.Hold("Red", true);
        Host.Wait(1.5f);
        Assert.Equal(0, SimulatedHubs.MotorPower("Red"));
        Assert.False(Minigames.CurrentMinigame.IsDoingEvent);
        Assert.Equal(1, icon.color.a);
    }

    [Fact]
    public void MusicTagsSwapTheCharacterBehindTheCurtain()
    {
        BootToActivityTypes(true);
        Launch("Music", "Band", () => Place<MinigameTypeMusic>());
        // The curtain starts closed; a Blue tag opens it with the singer's Scream, which settles
        // into Idle_Playing and ends the event.
        Assert.Equal("Close_Stop", Sequence("Curtain(Clone)"));

        SimulatedHubs.TagColor("Red", (int)ColorTag.Blue);
        Host.Wait(1);
        Assert.Equal("Open", Sequence("Curtain(Clone)"));
        Assert.Equal("Scream", Sequence("Singer(Clone)"));
        Host.Wait(1.5f);
        Assert.Equal("Idle_Playing", Sequence("Singer(Clone)"));
        Assert.False(Minigames.CurrentMinigame.IsDoingEvent);

        SimulatedHubs.TagColor("Red", (int)ColorTag.Green);
        Host.Wait(1.2f);
        // Green removes the Singer and brings in the Drummer with its IN clip.
        Assert.Null(Find("Singer(Clone)"));
        Assert.Equal("IN", Sequence("Drummer(Clone)"));
    }

    [Fact]
    public void CharacterTagsPlayTheEventAndOneArrivingWhileBusyIsQueued()
    {
        BootToActivityTypes(true);
        Launch("Characters", "Animals", () => Place<MinigameTypeCharacters>());
        // Only the Idle prefix is checked, since the exact idle clip name may vary.
        Assert.StartsWith("Idle", Sequence("Hero(Clone)"));

        // Blue: forward one track piece, with the in and event idle clips and the sparkles of the in clip.
        var start = Train.ToyTrainTachoWheelCount;
        SimulatedHubs.TagColor("Red", (int)ColorTag.Blue);
        Host.Wait(0.1f);
        // Blue plays In with Sparkles at once, then Idle_Event after 0.6 seconds once the sparkles
        // are gone.
        Assert.Equal("In", Sequence("Hero(Clone)"));
        Assert.NotNull(Find("Sparkles(Clone)"));
        Assert.True(SimulatedHubs.MotorPower("Red") > 0);
        Host.Wait(0.6f);
        Assert.Null(Find("Sparkles(Clone)"));
        Assert.Equal("Idle_Event", Sequence("Hero(Clone)"));
        Host.Wait(3);
        Assert.Equal(0, SimulatedHubs.MotorPower("Red"));
        Assert.InRange(Train.ToyTrainTachoWheelCount - start, 10, 11);

        // A move ends the event; Red arrives during the out clip and plays after it.
        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(0.1f);
        Assert.Equal("Out", Sequence("Hero(Clone)"));
        // Red arrives while Out plays; the clip stays Out 0.2 seconds later, then In starts with
        // the event running again, so the tag was queued, not dropped.
        SimulatedHubs.TagColor("Red", (int)ColorTag.Red);
        Host.Wait(0.2f);
        Assert.Equal("Out", Sequence("Hero(Clone)"));
        Host.Wait(0.5f);
        Assert.Equal("In", Sequence("Hero(Clone)"));
        Assert.True(Minigames.CurrentMinigame.IsDoingEvent);
    }

    [Fact]
    public void JourneyTagsStopTheTrainAndSpawnTheEventAheadWithTheRailSwap()
    {
        BootToActivityTypes(true);
        Launch("Journey", "Farm", PlaceJourney);
        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(2);

        SimulatedHubs.TagColor("Red", (int)ColorTag.Blue);
        Host.Wait(0.1f);
        // A tag cuts motor power at once; the cow appears only after the train has had time to
        // stop.
        Assert.Equal(0, SimulatedHubs.MotorPower("Red"));
        Assert.Null(Find("Cow(Clone)"));
        Host.Wait(0.6f);
        var cow = Find("Cow(Clone)");
        // The cow is spawned 40 units ahead of the camera, within 0.1.
        Assert.InRange(cow.transform.position.z - CameraZ, 39.9f, 40.1f);
        Host.Wait(0.5f);
        Assert.Equal("Action", Sequence("Cow(Clone)"));

        // A move plays the character out and drives on.
        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(0.1f);
        Assert.Equal("Out", Sequence("Cow(Clone)"));
        Assert.True(SimulatedHubs.MotorPower("Red") > 0);
        Host.Wait(1);
        Assert.False(cow);

        // Green breaks the rail ahead until the train moves on.
        SimulatedHubs.TagColor("Red", (int)ColorTag.Green);
        Host.Wait(1.5f);
        var broken = Find("BrokenRail(Clone)");
        Assert.InRange(broken.transform.position.z - CameraZ, 25, 75);
        // Exactly one rail in AllRails is inactive and the broken rail sits at its position, so it
        // takes that rail's place.
        Assert.Equal(broken.transform.position, Assert.Single(Minigames.CurrentMinigame.AllRails, r => !r.activeSelf).transform.position);
        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(1);
        Assert.False(broken);
        // Moving on removes the broken rail and switches every rail back on.
        Assert.All(Minigames.CurrentMinigame.AllRails, r => Assert.True(r.activeSelf));

        // Red comes and goes behind a full-screen clip, the train moving on as it ends.
        SimulatedHubs.TagColor("Red", (int)ColorTag.Red);
        Host.Wait(0.2f);
        var storm = Find("Storm(Clone)");
        Assert.NotNull(storm);
        Assert.Null(Find("Cow(Clone)"));
        Host.Wait(0.5f);
        cow = Find("Cow(Clone)");
        Assert.NotNull(cow);
        Host.Wait(0.5f);
        Assert.False(storm);
        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(0.6f);
        Assert.False(cow);
        // After the move the cow is gone but power is still 0; half a second later the train
        // drives on.
        Assert.Equal(0, SimulatedHubs.MotorPower("Red"));
        Host.Wait(0.5f);
        Assert.True(SimulatedHubs.MotorPower("Red") > 0);
        Assert.False(Minigames.CurrentMinigame.IsDoingEvent);

        // A move while a tag still waits for the train to slow down drops that tag's event, clip and all.
        Host.Wait(1);
        SimulatedHubs.TagColor("Red", (int)ColorTag.Red);
        Host.Wait(0.1f);
        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(0.2f);
        // The move dropped Red's pending event, so no Storm clip ever appears and the train keeps
        // driving.
        Assert.Null(Find("Storm(Clone)"));
        Assert.True(SimulatedHubs.MotorPower("Red") > 0);

        // With several characters at once, a second tag while the first waits spawns a single character.
        Exit();
        Launch(null, "Farm", PlaceJourney);
        // The private multipleAnims flag is set on the running config by reflection, after launch.
        typeof(MinigameJourneyConfig).GetField("multipleAnims", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Minigames.CurrentConfig, true);
        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(2);
        SimulatedHubs.TagColor("Red", (int)ColorTag.Blue);
        Host.Wait(0.1f);
        SimulatedHubs.TagColor("Red", (int)ColorTag.White);
        Host.Wait(1.5f);
        // Blue then White, sent while the first waits, still leave a single Cow SwfClip in the
        // scene.
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(SwfClip)), c => c.name == "Cow(Clone)");
    }

    [Fact]
    public void TheLandIsRecycledAsTheCameraMovesAndASeedAlwaysGivesTheSameLand()
    {
        BootToActivityTypes(false);
        // Placed straight on the activity types screen, with no activity launched.
        var land = PlaceLand(LandCreator.CreationStrategy.Single).transform;
        var first = land.GetChild(0);
        Assert.Equal(8, land.childCount);
        Assert.NotNull(first.Find("Ground(Clone)"));
        // 64 rails over 8 pieces is 8 rails per piece.
        Assert.Equal(64, land.GetComponentsInChildren<Rail>().Length);

        Module<ICameraModule>().CamerasPositionZ = 300;
        Host.Step();
        Assert.Equal(0, first.position.z);
        Module<ICameraModule>().CamerasPositionZ = 400;
        Host.Step();
        // At camera Z 300 the first piece stays at 0; at 400 it jumps ahead to 1600, and back to 0
        // when the camera returns to 0.
        Assert.Equal(1600, first.position.z);
        Module<ICameraModule>().CamerasPositionZ = 0;
        Host.Step();
        Assert.Equal(0, first.position.z);

        // A piece generated again gets its rails anew, from the same start.
        first.GetComponent<LandRandomizer>().GenerateRandomLand(1);
        Host.Step();
        Assert.Equal(8, first.GetComponentsInChildren<Rail>().Length);
        Assert.Equal(0, first.GetComponentsInChildren<Rail>().Min(r => r.transform.localPosition.z));

        // The layout of a piece: which anchors hold which elements, at which scale.
        static string Layout(Transform piece) => string.Join(";", piece.GetComponentsInChildren<LandRandomizerPossibilities>()
            .Select(a => string.Join(",", a.GetComponentsInChildren<LandElement>().Select(e => e.name + e.transform.localScale))));
        // Duplicate makes pieces 4 to 7 copies of pieces 0 to 3, with the same names and layout
        // strings, while pieces 0 and 1 differ.
        var duplicate = PlaceLand(LandCreator.CreationStrategy.Duplicate).transform;
        for (var i = 0; i < 4; i++)
        {
            Assert.Equal(duplicate.GetChild(i).name, duplicate.GetChild(i + 4).name);
            Assert.Equal(Layout(duplicate.GetChild(i)), Layout(duplicate.GetChild(i + 4)));
        }
        Assert.NotEqual(Layout(duplicate.GetChild(0)), Layout(duplicate.GetChild(1)));
        // Any anchor may be decorated, the last ones too.
        Assert.Contains(Enumerable.Range(0, 8), i => Layout(land.GetChild(i)).EndsWith(")"));
        // With amount 1 and Duplicate, the land still holds 8 rails, one piece's worth.
        Assert.Equal(8, PlaceLand(LandCreator.CreationStrategy.Duplicate, 1).GetComponentsInChildren<Rail>().Length);
        Host.Step();
    }

    [Fact]
    public void TheCameraRigFollowsTheTrainInAJourneyAndStaysOnAStage()
    {
        BootToActivityTypes(true);
        var rig = Module<ICameraModule>().CamerasObject;
        // Cast to CameraModule to reach GetCamera, which the interface does not offer.
        Assert.NotNull(((CameraModule)Module<ICameraModule>()).GetCamera("Main"));
        Launch("Journey", "Farm", PlaceJourney);
        // The curved world bends around the camera rig, used as its pivot point.
        Assert.Same(rig.transform, UnityEngine.Object.FindObjectOfType<CurvedWorld_Controller>().pivotPoint);
        Assert.Equal(0, CameraZ);

        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(2);
        Assert.True(CameraZ > 2);
        // The rig's transform follows CameraZ while the train drives, and Backward brings it back
        // down.
        Assert.Equal(CameraZ, rig.transform.position.z);
        var z = CameraZ;
        Assert.True(Host.Click("BackwardButton"));
        Host.Wait(3);
        Assert.True(CameraZ < z);

        Exit();
        // Exit resets CameraZ to 0 before the next activity.
        Assert.Equal(0, CameraZ);
        Assert.True(Host.Click("BackButton"));
        Host.Wait(1);
        Launch("Music", "Band", () => Place<MinigameTypeMusic>());
        Assert.True(Host.Click("ForwardButton"));
        Host.Wait(1);
        // On the Band stage the camera stays at 0 even while the train drives forward.
        Assert.Equal(0, CameraZ);
    }
}
