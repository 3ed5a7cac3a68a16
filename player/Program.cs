// The start program: does the Unity player's part (the launch scene's objects, then frames and input from typed lines).
using System;
using System.IO;
using UnityEngine;
using ZenvaRio;

public static class Program
{
    /// <summary>The launch scene's root objects, as prefabs: the vendor root first, then the launcher, the debug console and
    /// the object that takes the permission answer.</summary>
    public static readonly string[] LaunchScene = { "LEGO/LegoRoot", "Launch/GameLauncher", "Launch/DebugConsole", "Launch/AndroidPermissionRequest" };

    public static void CreateLaunchScene()
    {
        // The game's scripts, as the Unity player loads them before the first scene.
        System.Reflection.Assembly.Load("Game");
        foreach (var path in LaunchScene)
        {
            // Named as in the scene, where the game finds them by name.
            var prefab = Resources.Load<GameObject>(path);
            UnityEngine.Object.Instantiate(prefab).name = prefab.name;
        }
    }

    public static int Main()
    {
        // The game's logs go to stderr, so stdout holds only what the user sees.
        TextWriter screen = Console.Out;
        Console.SetOut(Console.Error);
        Host.Reset();
        CreateLaunchScene();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            try
            {
                switch (w[0])
                {
                    case "tap": var button = line.Trim().Substring(3).Trim(); if (!Host.Click(button)) screen.WriteLine("no button " + button); break;
                    case "type": if (!Host.Type(w[1], w.Length > 2 ? w[2] : "")) screen.WriteLine("no field " + w[1]); break;
                    case "key": foreach (var k in w[1].Split('+')) Host.PressKey(Enum.Parse<KeyCode>(k, true)); Host.Step(); break;
                    case "gui": Host.ClickGui(line.Trim().Substring(4)); Host.Step(); break;
                    case "guitype": Host.TypeGui(w[1], w.Length > 2 ? w[2] : ""); Host.Step(); break;
                    case "wait": Host.Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "screen": screen.Write(Host.Screen()); foreach (var c in Host.GuiControls) screen.WriteLine("gui " + c); screen.WriteLine("--"); break;
                    case "bluetooth": Host.SetBluetooth(w[1] == "on"); break;
                    case "permission": Host.SetLocationPermission(w[1] == "grant"); break;
                    case "powersaver": Host.SetPowerSaver(w[1] == "on"); break;
                    case "hub": Hub(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
                    case "quit": return 0;
                    default: screen.WriteLine("unknown line: " + line); break;
                }
            }
            catch (Exception e)
            {
                screen.WriteLine("bad line: " + line + " (" + e.Message + ")");
            }
        }
        return 0;
    }

    /// <summary>hub appear NAME | tag NAME COLOR | battery NAME LEVEL | alert NAME KIND [off] | off NAME</summary>
    static void Hub(string[] w)
    {
        switch (w[1])
        {
            case "appear": SimulatedHubs.Appear(w[2]); break;
            case "tag": SimulatedHubs.TagColor(w[2], (int)Enum.Parse<ColorTag>(w[3], true)); break;
            case "battery": SimulatedHubs.Battery(w[2], int.Parse(w[3])); break;
            case "alert": SimulatedHubs.Alert(w[2], Enum.Parse<HubAlertType>(w[3], true), w.Length < 5 || w[4] != "off"); break;
            case "off": SimulatedHubs.Off(w[2]); break;
            default: throw new ArgumentException(w[1]);
        }
    }
}
