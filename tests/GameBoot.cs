// Test helper: boots the game as the player does (a fresh world, the launch scene) and runs its frames.
using System;
using System.Collections.Generic;
using Core.Interface;
using UnityEngine;
using Xunit;

public static class GameBoot
{
    /// <summary>Everything the game logged since the last Start.</summary>
    public static readonly List<string> Log = new List<string>();

    static GameBoot()
    {
        Application.logMessageReceived += (text, stack, type) => Log.Add(type + ": " + text);
    }

    public static IUIModule UI => GameEngine.Module<IUIModule>();

    /// <summary>
    /// A fresh world (a first install clears the saved settings) with the launch scene in it, on a device where the
    /// app has its location permission (the player's "permission grant" line).
    /// </summary>
    public static void Start(bool firstInstall = false)
    {
        Host.Reset();
        Host.SetLocationPermission(true);
        if (firstInstall)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
        Log.Clear();
        Program.CreateLaunchScene();
    }

    /// <summary>Start, then run until the launcher has handed over and HomeScreen is revealed.</summary>
    public static void ToHome(bool firstInstall = false)
    {
        Start(firstInstall);
        Assert.True(RunUntil(HomeRevealed, 30), "HomeScreen is not revealed:\n" + string.Join("\n", Log));
    }

    /// <summary>ToHome on a first install, then closes the welcome popup that it shows.</summary>
    public static void ToHomePastWelcome()
    {
        ToHome(firstInstall: true);
        Assert.True(RunUntil(() => UI.IsViewRevealed(typeof(WelcomeScreen)) && !UI.IsTransitioning(), 5) && Host.Click("CloseButton"));
        Assert.True(RunUntil(() => !UI.IsViewLoaded(typeof(WelcomeScreen)), 5));
    }

    /// <summary>Home past the welcome, then Start: the activity types and the device prompt.</summary>
    public static void ToDevicePrompt()
    {
        ToHomePastWelcome();
        Assert.True(Host.Click("StartButton"));
        Host.Wait(3);
        Assert.Contains("DeviceSelectionPrompt", Host.Screen());
    }

    /// <summary>A simulated hub appears in the device prompt and is connected with a tap.</summary>
    public static void ConnectHub(string name)
    {
        SimulatedHubs.Appear(name);
        Host.Wait(1);
        Assert.True(Host.Click("DeviceButton"));
        Host.Wait(2);
        Assert.True(GameEngine.Module<ITrainControllerModule>().TrainIsConnected);
    }

    public static bool HomeRevealed() => !UnityEngine.Object.FindObjectOfType<GameLauncher>() && UI.IsViewRevealed(typeof(HomeScreen));

    /// <summary>Steps frames until the condition holds, for at most this many seconds of game time.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (var t = 0f; t < seconds; t += Host.FrameDelta)
        {
            if (condition())
                return true;
            Host.Step();
        }
        return condition();
    }
}
