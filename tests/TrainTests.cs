using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZenvaRio;

/// <summary>The train hub's jobs, through the game as it boots, with a simulated hub named Red.</summary>
public class TrainTests
{
    static T Module<T>() where T : IBaseModule => GameEngine.Module<T>();

    static ITrainControllerModule Train => Module<ITrainControllerModule>();

    /// <summary>The device row's button line on the screen, "" without one.</summary>
    static string DeviceButton() => System.Array.Find(Host.Screen().Split('\n'), l => l.Contains("[DeviceButton]")) ?? "";

    /// <summary>Frames with the train module's per-frame update, as the minigame HUD runs it.</summary>
    static void Drive(float seconds)
    {
        for (var t = 0f; t < seconds; t += Host.FrameDelta)
        {
            Host.Step();
            Train.Update();
        }
    }

    [Fact]
    public void AHubIsListedConnectsWithATapAndThePromptClosesWithTheLightSet()
    {
        GameBoot.ToDevicePrompt();
        Assert.True(Host.Click("ExitButton"));
        Host.Wait(1);
        Assert.DoesNotContain("DeviceSelectionPrompt", Host.Screen());

        // A new hub opens the prompt over the activity types.
        SimulatedHubs.Appear("Red");
        Host.Wait(1);
        var screen = Host.Screen();
        Assert.Contains("ActivityTypeSelectionScreen", screen);
        Assert.Contains("DeviceSelectionPrompt", screen);
        Assert.Matches(@"\[DeviceButton\][^(]*$", DeviceButton());

        Host.Click("DeviceButton");
        Host.Wait(0.5f);
        Assert.True(Module<IBluetoothConnectionModule>().IsInterrogating);
        Assert.EndsWith("(disabled)", DeviceButton());
        Host.Wait(1.5f);
        Assert.True(Train.TrainIsConnected);
        Assert.False(Train.IsFakeTrain);
        Assert.Equal(3, SimulatedHubs.LightColor("Red"));
        Assert.Contains("[DisconnectButton]\n", Host.Screen());
        Host.Wait(4);
        Assert.DoesNotContain("DeviceSelectionPrompt", Host.Screen());
    }

    [Fact]
    public void TheHubDrivesAndItsSpeedCountTagsBatteryAndAlertsComeBack()
    {
        GameBoot.ToDevicePrompt();
        GameBoot.ConnectHub("Red");
        Host.Wait(4);

        // A start gets a full-power impulse, then the forward cap.
        Train.SetSpeed(1, false);
        Assert.Equal(100, SimulatedHubs.MotorPower("Red"));
        // The hub's reported speed keeps the train going: without it, the toy would count as held still and stop.
        Drive(1);
        Assert.Equal(45, SimulatedHubs.MotorPower("Red"));
        Assert.True(Train.CurrentSpeed > 0.9f);

        Train.SetTrainUseTachoSensor(true);
        Host.Wait(0.5f);
        var count = Train.ToyTrainTachoWheelCount;
        Host.Wait(1);
        Assert.InRange(Train.ToyTrainTachoWheelCount - count, 8, 10);
        Train.SetSpeed(0, false, true);
        Assert.Equal(0, SimulatedHubs.MotorPower("Red"));
        Train.PlaySound(LEGOSoundPlayer.LESoundPlayerSound.Sound4);
        Assert.Equal(new[] { (int)LEGOSoundPlayer.LESoundPlayerSound.Sound4 }, SimulatedHubs.Sounds("Red"));

        var minigame = new GameObject("Minigame").AddComponent<BaseMinigame>();
        var tags = new List<ColorTag>();
        minigame.OnColorTagScannedCallback += tags.Add;
        SimulatedHubs.TagColor("Red", (int)ColorTag.Yellow);
        Host.Wait(0.2f);
        Assert.Equal(new[] { ColorTag.Yellow }, tags);

        SimulatedHubs.Battery("Red", 5);
        Host.Wait(1);
        Assert.Contains("Title: \"The battery is low\"", Host.Screen());
        SimulatedHubs.Battery("Red", 80);
        Host.Wait(1);
        Assert.DoesNotContain("ErrorCenter", Host.Screen());
        SimulatedHubs.Alert("Red", HubAlertType.HighCurrent);
        Host.Wait(1);
        Assert.Contains("Title: \"The train is working too hard\"", Host.Screen());
        SimulatedHubs.Alert("Red", HubAlertType.HighCurrent, false);
        Host.Wait(1);
        Assert.DoesNotContain("ErrorCenter", Host.Screen());
    }

    [Fact]
    public void TheHubDisconnectsByButtonAndWhenSwitchedOff()
    {
        GameBoot.ToDevicePrompt();
        GameBoot.ConnectHub("Red");
        var disconnected = 0;
        Train.OnTrainDeviceDisconnected += () => disconnected++;

        Assert.True(Host.Click("DisconnectButton"));
        Host.Wait(0.5f);
        Assert.False(Train.TrainIsConnected);
        Assert.Equal(1, disconnected);
        Assert.Matches(@"\[DeviceButton\][^(]*$", DeviceButton());

        Host.Click("DeviceButton");
        Host.Wait(2);
        Assert.True(Train.TrainIsConnected);
        SimulatedHubs.Off("Red");
        Host.Wait(0.5f);
        Assert.False(Train.TrainIsConnected);
        Assert.Equal(2, disconnected);
        Assert.Equal("", DeviceButton());
    }

    [Fact]
    public void BluetoothOffAndAMissingPermissionRefuseScanningAndTheErrorCentreShowsTheFirstError()
    {
        GameBoot.ToDevicePrompt();
        GameBoot.ConnectHub("Red");

        Host.SetBluetooth(false);
        Host.Wait(1);
        Assert.False(Train.TrainIsConnected);
        Assert.Contains("Title: \"Bluetooth is off\"", Host.Screen());
        SimulatedHubs.Appear("Blue");
        Host.Wait(6);
        Assert.Equal("", DeviceButton());

        Host.SetBluetooth(true);
        Host.Wait(2);
        Assert.DoesNotContain("Bluetooth is off", Host.Screen());
        Assert.NotEqual("", DeviceButton());

        // Without the permission, the scan is refused and the error centre tells why.
        Host.SetLocationPermission(false);
        Host.Wait(6);
        Assert.Equal(DeviceManagerState.NotScanning, LEGODeviceManager.Instance.ScanState);
        Assert.Contains("Title: \"Location access needed\"", Host.Screen());

        // Granted in the settings, the error clears as the app comes back.
        Host.SetLocationPermission(true);
        Host.Wait(1);
        Assert.DoesNotContain("ErrorCenterPrompt", Host.Screen());

        // Refused again with the power saver on, then granted, the error centre button shows the power saver; location
        // services switched off come before it while no hub is found.
        Host.SetLocationPermission(false);
        Host.Wait(6);
        Host.SetPowerSaver(true);
        Host.SetLocationPermission(true);
        Host.Wait(1);
        Assert.True(Host.Click("ErrorCenterButton"));
        Host.Wait(1);
        Assert.Contains("Title: \"Power saving mode is on\"", Host.Screen());
        Host.LocationEnabledByUser = false;
        SimulatedHubs.Off("Red");
        SimulatedHubs.Off("Blue");
        Host.Wait(1);
        Assert.True(Host.Click("ErrorCenterButton"));
        Host.Wait(1);
        Assert.Contains("Title: \"Location access needed\"", Host.Screen());
    }

    [Fact]
    public void WithoutAHubTheFakeTrainRunsItsCount()
    {
        GameBoot.ToDevicePrompt();
        Train.SetupFakeTrain();
        Assert.True(Train.HasDeviceConnected && Train.IsFakeTrain);
        Assert.False(Train.TrainIsConnected);

        Train.SetSpeed(1, false);
        Drive(1);
        Assert.True(Train.ToyTrainTachoWheelCount > 0);
        Train.SetUpTrainDevice(null);
        Assert.False(Train.HasDeviceConnected);
    }
}
