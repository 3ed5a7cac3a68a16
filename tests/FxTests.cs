/*
 * Runs the full launch scene and tests sound playback, effects and pooling, animation-driven
 * sounds and effects, the debug console and the cheat panel. The constructor clears the debug
 * console's static started flag by reflection, resets the host and PlayerPrefs, builds the launch
 * scene and runs until the cheat toggle listener exists, which marks the engine's modules as set
 * up. Tests then advance frames with Host.Step and time with Host.Wait and read objects back from
 * the scene or the GUI controls the host records. Destroyed objects are checked with == null,
 * which Unity overloads.
 */
using System.Linq;
using System.Reflection;
using Core.DataTypes;
using Core.Interface;
using Modules.Cheat;
using Modules.Sound;
using Modules.Vfx;
using UnityEngine;
using Xunit;

public class FxTests
{
    static readonly GenericId Sparkle = new GenericId("Sparkle");

    /// <summary>The launch scene as the player places it, stepped until GameEngine has set up its modules.</summary>
    public FxTests()
    {
        // The field is private and static, so it is set by reflection; if its name changed,
        // GetField would return null and SetValue would throw.
        typeof(AlleTo.DebugConsole.DebugConsole).GetField("started", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false); // a fresh process
        Host.Reset(); // the location permission not granted, so the launch waits at its request, with no menu music
        PlayerPrefs.DeleteAll(); // a first install: no sound setting saved by an earlier test
        Program.CreateLaunchScene();
        // RunUntil must report true within its limit of 30, or the setup fails before any test.
        Assert.True(GameBoot.RunUntil(() => Object.FindObjectOfType<CheatPannelToggleListener>() != null, 30));
    }

    /// <summary>
    /// Sound objects with the given id whose AudioSource exists and is playing at this moment.
    /// </summary>
    static AudioSource[] Playing(string id) =>
        Object.FindObjectsOfType(typeof(SoundObject)).Cast<SoundObject>().Where(s => s.SoundId == new SoundId(id))
            .Select(s => s.GetComponent<AudioSource>()).Where(a => a != null && a.isPlaying).ToArray();

    [Fact]
    public void SoundsPlayUpToTheirMaxInstancesAtTheirTypeVolumeAndStopAsAGroup()
    {
        var sounds = GameEngine.Module<ISoundModule>();
        var click = new SoundId("btn_primary");
        // An id with no sound behind it gives null.
        Assert.Null(sounds.PlaySound(new SoundId("nothing")));
        var parent = new GameObject("Speaker").transform;
        Assert.NotNull(sounds.PlaySound(parent, click));
        Object.Destroy(parent.gameObject); // gone with its sound before the clip loads: the slot comes back
        Host.Step(3);
        var args = new SoundArguments();
        Assert.NotNull(sounds.PlaySound(new Vector3(3, 0, 0), click, args));
        Assert.NotNull(sounds.PlaySound(new Vector3(3, 0, 0), click, args)); // the same arguments again, at the same place
        Assert.Null(sounds.PlaySound(click)); // two at most, counted while still loading
        Host.Step(3);
        Assert.All(Playing("btn_primary"), a => Assert.Equal(3, a.transform.position.x));
        // Both instances stand at x 3 with volume 0.8.
        Assert.Equal(new[] { 0.8f, 0.8f }, Playing("btn_primary").Select(a => a.volume));

        // A modifier of 50 halves the volume, 0.8 to 0.4, once UpdatePlayingSounds applies it to
        // sounds already playing; checked to three decimals.
        sounds.SetVolumeModifier(ESoundType.Sfx, 50);
        sounds.UpdatePlayingSounds();
        Assert.All(Playing("btn_primary"), a => Assert.Equal(0.4f, a.volume, 3));

        sounds.StopSoundGroup(click);
        Host.Step(2);
        Assert.Empty(Playing("btn_primary"));
        Assert.NotNull(sounds.PlaySound(click)); // the slots came back
        // Half a second is enough for the click clip to end and free its sound.
        Host.Wait(0.5f);
        Assert.Empty(Playing("btn_primary")); // a clip that ends frees its sound
    }

    [Fact]
    public void EffectsSpawnComeBackToTheirPoolAndUnloadTheirAssetWhenNoneIsLeft()
    {
        var vfx = GameEngine.Module<IVfxModule>();
        // Durations 0.5 and 1.5: after five steps and one second the first is gone and the second
        // alive; after another second both are gone and the material is unloaded.
        var first = vfx.SpawnVfx(Vector3.zero, Sparkle, new VfxArguments { duration = 0.5f });
        var second = vfx.SpawnVfx(Vector3.zero, Sparkle, new VfxArguments { duration = 1.5f });
        Host.Step(5);
        Assert.True(first.Particles.Single().isPlaying);
        var material = second.GetComponentInChildren<ParticleSystemRenderer>().sharedMaterial;
        Host.Wait(1);
        Assert.True(first == null);
        Assert.True(material != null); // the effect still alive keeps the bundle's asset loaded
        Host.Wait(1);
        Assert.True(second == null);
        Assert.True(material == null); // none left: the asset is unloaded

        // With AutoPool on, a finished effect looks destroyed while its child instance lives on
        // under a pool group whose parent is PoolModule.
        vfx.AutoPool = true;
        var args = new VfxArguments { duration = 0.3f };
        var pooled = new[] { vfx.SpawnVfx(Vector3.zero, Sparkle, args), vfx.SpawnVfx(Vector3.zero, Sparkle, args) }; // the second finds the pool still loading
        Host.Step(8);
        Assert.All(pooled, e => Assert.True(e.Particles.Single().isPlaying));
        var instance = pooled[1].transform.GetChild(0);
        Host.Wait(0.5f);
        Assert.True(pooled[1] == null && instance != null);
        var group = instance.parent; // back in its pool group
        Assert.Equal("PoolModule", group.parent.name);
        var instances = group.Cast<Transform>().ToList();
        var reused = vfx.SpawnVfx(Vector3.zero, Sparkle).transform.GetChild(0);
        // A new spawn reuses one of the instances already in that group.
        Assert.Contains(reused, instances);

        // A pool that grows on demand marks the new instance with its pool, so it can return to it by itself.
        var pool = GameEngine.Module<IPoolModule>();
        var path = new Torrotor.Unity.AssetBundle.AssetPath("Sparkle", "vfx");
        var asset = GameEngine.Module<Modules.AssetBundle.IAssetBundleModule>().GetAsset<GameObject>(path);
        Host.Step(2);
        // Adding PooledObject to the loaded prefab makes every instance made from it carry the
        // component.
        asset.Asset.AddComponent<Modules.Pool.PooledObject>();
        var grown = new GenericId("Grown");
        // A pool of size 0 has no instance, so UnPool must grow it, and the returned instance goes
        // back under the group named Grown.
        pool.AddToPool(path, 0, grown);
        Host.Step(2);
        var instance2 = pool.UnPool(grown, Vector3.zero).GetComponent<Modules.Pool.PooledObject>();
        instance2.ReturnToPool();
        Assert.Equal("Grown", instance2.transform.parent.name);
    }

    /// <summary>
    /// Builds one animation event; the string argument carries the id followed by options written
    /// as ::key=value.
    /// </summary>
    static RuntimeAnimatorController.Event Event(float time, string function, string argument) =>
        new RuntimeAnimatorController.Event { time = time, functionName = function, stringParameter = argument };

    [Fact]
    public void AnimationEventsPlayAndStopSoundsAndSpawnEffectsWithTheirArguments()
    {
        var character = new GameObject("Character");
        var hand = new GameObject("Hand").transform;
        hand.SetParent(character.transform);
        character.AddComponent<GenericSfxVfxEventListener>();
        // At 0.1 s the state starts Music on the character, a one-shot Sparkle on the Hand bone
        // and a looping Sparkle for 2 s on the character; at 0.5 s it stops Music.
        character.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
        {
            states = { new RuntimeAnimatorController.State { name = "Act", events = {
                Event(0.1f, "sfx", "Music"),
                Event(0.1f, "vfx", "Sparkle::bone=Hand::loop=false"),
                Event(0.1f, "vfx", "Sparkle::duration=2::loop=true"),
                Event(0.5f, "sfxstop", "Music") } } },
        };
        Host.Step(8);
        Assert.Single(Playing("Music"), a => a.transform.parent == character.transform);
        var effects = Object.FindObjectsOfType(typeof(VfxObject)).Cast<VfxObject>().ToList();
        var once = Assert.Single(effects, e => e.transform.parent == hand);
        var looping = Assert.Single(effects, e => e.transform.parent == character.transform);
        // After eight steps plus 0.5 s the music has stopped; 0.7 s later the one-shot effect is
        // gone but the looping one, given 2 s, is not; 0.8 s more passes 2 s and ends it too.
        Host.Wait(0.5f);
        Assert.Empty(Playing("Music"));
        Host.Wait(0.7f);
        Assert.True(once == null); // loop=false: gone when its particles' duration ends
        Assert.True(looping != null); // loop=true: plays for the duration given
        Host.Wait(0.8f);
        Assert.True(looping == null);
    }

    /// <summary>
    /// Labels of the immediate-mode GUI controls of one kind that the host recorded.
    /// </summary>
    static string[] Gui(string kind) => Host.GuiControls.Where(c => c.Kind == kind).Select(c => c.Label).ToArray();

    /// <summary>
    /// Shift is held while D is pressed and released after a step, so the next call starts with
    /// both keys up.
    /// </summary>
    static void PressShiftD()
    {
        Host.HoldKey(KeyCode.LeftShift, true);
        Host.PressKey(KeyCode.D);
        Host.Step();
        Host.HoldKey(KeyCode.LeftShift, false);
        Host.Step();
    }

    [Fact]
    public void TheDebugConsoleOpensWithShiftDFiltersTheLogAndDeletesThePrefs()
    {
        PressShiftD();
        Assert.Equal(new[] { "Logs", "GameObjects", "Miscs", "PlayerPrefs" }, Gui("toolbar"));

        // Its pause stops the game clock, and the paused console still closes and opens again.
        Host.ClickGui("Pause");
        Host.Step();
        Assert.Equal(0, Time.timeScale);
        Host.Wait(1.5f);
        PressShiftD();
        Assert.Empty(Gui("toolbar"));
        Host.Wait(1.5f);
        PressShiftD();
        Assert.NotEmpty(Gui("toolbar"));
        Host.ClickGui("Pause");
        Host.Step();
        Assert.Equal(1, Time.timeScale);

        Debug.LogWarning("fx warning");
        Debug.Log("fx note");
        // The Warnings filter lists the warning and hides the plain log line.
        Host.ClickGui("Warnings");
        Host.Step(2);
        Assert.Contains("fx warning", Gui("label"));
        Assert.DoesNotContain("fx note", Gui("label"));

        Host.ClickGui("GameObjects");
        Host.Step();
        // The GameObjects tab lists scene objects as buttons labelled with the name and a colon,
        // GameEngine among them.
        Assert.Contains(Gui("button"), b => b.StartsWith("GameEngine:"));

        // A selected object keeps moving on its own until a field is edited, and leaves the tab when destroyed.
        var probe = new GameObject("Probe");
        Host.Step();
        Host.ClickGui("Probe:0");
        Host.Step();
        probe.transform.position = new Vector3(5, 0, 0);
        Host.Step(2);
        // Selecting the object leaves its position to the game: it stays at 5 until the Position
        // field is typed into.
        Assert.Equal(5, probe.transform.position.x);
        Host.TypeGui("Position:", "2");
        Host.Step();
        Assert.Equal(2, probe.transform.position.x);
        Object.Destroy(probe);
        Host.Step(2);
        Assert.DoesNotContain("Position:", Gui("label"));

        PlayerPrefs.SetInt("fx", 1);
        Host.ClickGui("Miscs");
        Host.Step();
        Host.ClickGui("Show Stats");
        Host.Wait(2);
        // After two seconds of stats the FPS label exists and does not read 0.
        Assert.Contains(Gui("label"), l => l.StartsWith("FPS: ") && !l.StartsWith("FPS: 0 "));
        Host.ClickGui("Delete PlayerPrefs");
        Host.Step();
        Assert.False(PlayerPrefs.HasKey("fx"));

        new GameObject("ConsoleButton").AddComponent<ActivateDebugConsole>().ActivateConsole(); // closes it
        Host.Step();
        Assert.Empty(Gui("toolbar"));
    }

    /// <summary>
    /// The open CheatPrompt view, or null while the panel is closed.
    /// </summary>
    static CheatPrompt Panel => GameEngine.Module<IUIModule>().GetView<CheatPrompt>();

    static void PressCheatKeys(params KeyCode[] keys)
    {
        // Presses every key in order, then steps 10 frames for the panel to react.
        foreach (var key in keys) Host.PressKey(key);
        Host.Step(10);
    }

    [Fact]
    public void TheCheatPanelTogglesWithAltCAndItsRowRunsItsCheat()
    {
        // C alone leaves the panel closed; LeftAlt followed by C opens it on the General category.
        PressCheatKeys(KeyCode.C);
        Assert.Null(Panel);
        PressCheatKeys(KeyCode.LeftAlt, KeyCode.C);
        Assert.NotNull(Panel);
        Assert.Contains("Category: \"General\"", Host.Screen());
        Assert.Contains("[CheatRow(Clone)] \"Close Cheat Panel\"", Host.Screen());

        // The first row, Close Cheat Panel, shuts the panel when clicked.
        Assert.True(Host.Click("CheatRow(Clone)"));
        Host.Step(10);
        Assert.Null(Panel);
    }

    [Fact]
    public void TheLanguageCheatSetsTheChosenLanguage()
    {
        PressCheatKeys(KeyCode.LeftAlt, KeyCode.C);
        // Clicks NextCategoryButton at most 10 times, until the Language category is on screen.
        for (var i = 0; i < 10 && !Host.Screen().Contains("Category: \"Language\""); i++) Host.Click("NextCategoryButton");
        Assert.True(Host.Type("Dropdown", "zh-CN"));
        Assert.True(Host.Click("RunButton"));
        // Running the cheat with zh-CN chosen in the dropdown sets the localization manager's
        // current language code.
        Assert.Equal("zh-CN", I2.Loc.LocalizationManager.CurrentLanguageCode);
    }
}
