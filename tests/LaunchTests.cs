/*
 * Drives the launch through GameBoot's helpers and the Host, then checks log lines, view layers
 * and on-screen text. Most tests start from GameBoot.Start or ToHome, so each runs in a reset
 * world with GameBoot.Log cleared. A test that changes an environment variable reads the old value
 * first and restores it in finally, so later tests see the original. One test instead starts a
 * separate player process over a copied resources folder and reads its output and error streams.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Core.Interface;
using I2.Loc;
using LEGO.Core.Configuration;
using Modules.UI;
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void TheConfigurationEventLaunchesTheGameToHomeWithTheNotificationsOnThePromptLayer()
    {
        // ToHome has already asserted that HomeScreen is revealed within 30 seconds; the checks
        // below show which path got there.
        GameBoot.ToHome();

        // The configuration-loaded line must be logged and the timeout fallback line must not, so
        // this launch came from the event and not from the fallback that the next test exercises.
        Assert.Contains("Log: LEGO FinalApplicationConfigurationLoaded", GameBoot.Log);
        Assert.DoesNotContain("Log: FallBack load game after timeout", GameBoot.Log);
        // Time.time is game time since the reset, so a value under 5 shows the launch did not wait
        // for the ping timeout.
        Assert.True(Time.time < 5, "started by the event, before the ping timeout");
        Assert.Equal(EViewLayer.Prompt, GameBoot.UI.GetViewLayer(typeof(NotificationScreen)));
        Assert.Equal(EViewLayer.Main, GameBoot.UI.GetViewLayer(typeof(HomeScreen)));
        Assert.IsType<HomeScreen>(GameBoot.UI.MainView);
        // The version label and the tacho counter are compared by their exact rendered text, so
        // any change to either format fails here.
        Assert.Equal("Version: 1.0[r.1]", UnityEngine.Object.FindObjectOfType<BuildVersion>().versionTxt.text);
        Assert.Equal("TachoCount : 0", UnityEngine.Object.FindObjectOfType<TachoCounter>().GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(GameEngine.SleepTimeoutManager);
        Assert.Contains("Log: TrackState: HomeScreen", GameBoot.Log);

        // The scene loader takes several additive scenes in turn, and after a single scene load the old scene is gone.
        var finished = 0;
        // loadingFinish increments finished once per completed load, so waiting for 1 means both
        // additive scenes were taken in turn and reported a single finish.
        SceneLoader.LoadScene(new SceneLoader.SceneLoaderSettings { additives = { "Extra1", "Extra2" }, loadingFinish = () => finished++ });
        Assert.True(GameBoot.RunUntil(() => finished == 1, 5));
        // The second load must raise the count to exactly 2, one more finish for the single-scene
        // load that unloads the active scene.
        SceneLoader.LoadScene(new SceneLoader.SceneLoaderSettings { singleScene = "Other", unloadCurrentActiveScene = true, loadingFinish = () => finished++ });
        Assert.True(GameBoot.RunUntil(() => finished == 2, 5));
    }

    [Fact]
    public void WithoutTheConfigurationEventThePingTimeoutLaunchesTheGame()
    {
        var address = Environment.GetEnvironmentVariable("UNITY_PING_ADDRESS");
        // The .invalid domain is reserved and never resolves, so the ping gets no reply.
        Environment.SetEnvironmentVariable("UNITY_PING_ADDRESS", "no-reply.invalid");
        try
        {
            GameBoot.Start();
            // Disabling ConfigurationManager right after Start removes the configuration event,
            // leaving the ping timeout as the only way to launch.
            LegoRoot.Instance.GetComponent<ConfigurationManager>().enabled = false;

            // RunUntil must return false: no AnalyticsManager appears in the first 4.5 seconds, so
            // the fallback does not fire early.
            Assert.False(GameBoot.RunUntil(() => UnityEngine.Object.FindObjectOfType<AnalyticsManager>(), 4.5f));
            Assert.True(GameBoot.RunUntil(GameBoot.HomeRevealed, 30));
            Assert.Contains("Log: FallBack load game after timeout", GameBoot.Log);
            Assert.DoesNotContain("Log: LEGO FinalApplicationConfigurationLoaded", GameBoot.Log);
        }
        finally
        {
            // Restoring a null value removes the variable again if it was not set before.
            Environment.SetEnvironmentVariable("UNITY_PING_ADDRESS", address);
        }
    }

    [Fact]
    public void OnAnOldAndroidWithoutThePermissionBothPromptsShowInTurnAndTheLaunchGoesOn()
    {
        var level = Environment.GetEnvironmentVariable("UNITY_ANDROID_SDK_INT");
        // Level 19 makes the device count as an old Android, which adds the second prompt.
        Environment.SetEnvironmentVariable("UNITY_ANDROID_SDK_INT", "19");
        try
        {
            GameBoot.Start();
            // Start grants the permission, so it is revoked only after Start to take effect.
            Host.SetLocationPermission(false);
            Host.Wait(5);
            // Home must stay hidden while each prompt is up; closing the first brings the second.
            Assert.Contains("Title: \"Permission needed\"", Host.Screen());
            Assert.False(GameBoot.HomeRevealed());

            Assert.True(Host.Click("CloseButton"));
            Host.Wait(2);
            Assert.Contains("Title: \"Unsupported Android version\"", Host.Screen());
            Assert.False(GameBoot.HomeRevealed());

            Assert.True(Host.Click("CloseButton"));
            // After the second prompt closes, the launch goes on and reaches home within 10
            // seconds.
            Assert.True(GameBoot.RunUntil(GameBoot.HomeRevealed, 10));

            // The dialog's answer, given at home, reaches the launch scene's object.
            Host.SetLocationPermission(true);
            // One frame lets the permission answer be delivered; no "not found" line means its
            // receiver was found.
            Host.Step();
            Assert.DoesNotContain(GameBoot.Log, l => l.Contains("not found"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_ANDROID_SDK_INT", level);
        }
    }

    /// <summary>The player, started over a copy of the resources without appconfig, stops before the engine.</summary>
    [Fact]
    public async Task AMissingAppconfigStopsTheLaunchWithItsError()
    {
        var source = AssetLoader.ResourcesPath;
        var copy = Path.Combine(Path.GetTempPath(), "resources-" + Guid.NewGuid().ToString("N"));
        // Every file is copied with its relative path kept, and each target folder is created
        // first, so appconfig.txt's folder exists but the file itself is left out.
        foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(copy, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (Path.GetFileName(file) != "appconfig.txt")
                File.Copy(file, target);
        }
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        // UNITY_RESOURCES_PATH points the player at the copy instead of the real resources.
        start.Environment["UNITY_RESOURCES_PATH"] = copy;
        try
        {
            using (var player = Process.Start(start))
            {
                // The player reads these commands from standard input: wait, print the screen,
                // quit; closing the stream ends the script.
                player.StandardInput.Write("wait 10\nscreen\nquit\n");
                player.StandardInput.Close();
                // The error read starts before stdout is awaited, so neither full pipe can block
                // the child while the other is read.
                var errors = player.StandardError.ReadToEndAsync();
                var screen = await player.StandardOutput.ReadToEndAsync();
                await player.WaitForExitAsync();

                Assert.Contains("Exception: System.Exception: Missing appconfig file", await errors);
                // The screen holds only the version object and the separator, so the launch
                // stopped before anything else loaded.
                Assert.Equal("GameVersion(Clone): \"Version: 1.0[r.1]\"\n--", screen.Trim());
            }
        }
        finally
        {
            // The copy is deleted recursively even when an assertion fails.
            Directory.Delete(copy, true);
        }
    }

    [Fact]
    public void SettingsSurviveARestartWithDefaultsFromTheSaveConfig()
    {
        // A first install clears the saved settings, so the values below come from the
        // SaveModuleConfig defaults.
        GameBoot.ToHome(firstInstall: true);
        var save = GameEngine.Module<ISaveModule>();
        var defaults = Resources.Load<SaveModuleConfig>("Configs/SaveModuleConfig");
        Assert.Equal(defaults.IsFirstTime, save.FirstTime);
        Assert.Equal(defaults.IsSoundOnDefault, save.SoundOn);

        // Flipping the current value makes the change observable whatever the default is.
        var chinese = !save.ChineseContent;
        save.FirstTime = false;
        save.SoundOn = false;
        save.ChineseContent = chinese;
        // This ToHome keeps saved settings, so the three values must survive the reset and
        // relaunch.
        GameBoot.ToHome();

        // The module is fetched again from the new world instead of reusing the old reference.
        save = GameEngine.Module<ISaveModule>();
        Assert.False(save.FirstTime);
        Assert.False(save.SoundOn);
        // Sound off must show as a zero sound-effects modifier and a silent Music source.
        Assert.Equal(0, GameEngine.Module<ISoundModule>().GetVolumeModifier(Modules.Sound.ESoundType.Sfx));
        Assert.Equal(0, GameObject.Find("Music").GetComponent<AudioSource>().volume);
        Assert.Equal(chinese, save.ChineseContent);
    }

    [Fact]
    public void TheWelcomePopupShowsOnTheFirstRunOnly()
    {
        GameBoot.ToHome(firstInstall: true);
        Assert.True(GameBoot.RunUntil(() => GameBoot.UI.IsViewRevealed(typeof(WelcomeScreen)), 2));
        Assert.Equal(EViewLayer.Prompt, GameBoot.UI.GetViewLayer(typeof(WelcomeScreen)));

        // Closing the popup must unload it and clear FirstTime, which is what keeps it away on the
        // next launch.
        Assert.True(Host.Click("CloseButton"));
        Assert.True(GameBoot.RunUntil(() => !GameBoot.UI.IsViewLoaded(typeof(WelcomeScreen)), 2));
        Assert.False(GameEngine.Module<ISaveModule>().FirstTime);

        GameBoot.ToHome();
        // Two seconds give the popup time to appear if it were going to.
        Host.Wait(2);
        Assert.False(GameBoot.UI.IsViewLoaded(typeof(WelcomeScreen)));
    }

    [Fact]
    public void TheLanguageComesFromTheLocaleAndARegionFallsBackToItsLanguage()
    {
        var locale = Environment.GetEnvironmentVariable("UNITY_LOCALE");
        try
        {
            // The locale uses an underscore while the language code uses a hyphen; zh_CN also
            // turns on ChineseContent.
            Environment.SetEnvironmentVariable("UNITY_LOCALE", "zh_CN");
            GameBoot.ToHome(firstInstall: true);
            Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
            Assert.Equal("需要权限", LocalizationManager.GetTermTranslation("Text Strings/Troubleshooting/PermissionsOnLaunch/titleID"));
            Assert.True(GameEngine.Module<ISaveModule>().ChineseContent);

            Environment.SetEnvironmentVariable("UNITY_LOCALE", "en_GB");
            GameBoot.ToHome(firstInstall: true);
            // No en-GB language is expected, so en_GB falls back to its language, en.
            Assert.Equal("en", LocalizationManager.CurrentLanguageCode);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_LOCALE", locale);
        }
    }
}
