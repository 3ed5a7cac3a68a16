// Stand-in for the train hubs themselves: simulated hubs behind the device SDK's native side, and the
// controls that the player and tests use on them.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Android;
using ZenvaRio;

/// <summary>
/// The simulated train hubs, kept on one object of the world (a fresh world has none).
/// Controls: Appear makes a hub advertise; TagColor puts a colour tag under its sensor; Hold keeps
/// the train still; Battery, Alert and Off. Read back what a hub received: MotorPower, LightColor
/// and Sounds.
/// A hub is found by its name. The SDK's Bluetooth state follows the Android side's Bluetooth and
/// location permission; when it is not on, hubs drop their connections and scanning stops.
/// Scanning reports advertising hubs (again every few seconds); connecting goes Connecting,
/// Interrogating, then after a second its services, battery and InterrogationFinished. The motor power is the train speed; the move sensor reports the speed
/// or the tacho count, whichever mode it was set to, as they change.
/// </summary>
public class SimulatedHubs : MonoBehaviour
{
    private const float InterrogationSeconds = 1f;
    private const float AdvertisingInterval = 5f;
    private const float CountsPerPowerPerSecond = 0.2f;

    /// <summary>
    /// The hub's ports, by port number.
    /// </summary>
    private static readonly IOType[] Ports =
    {
        IOType.Motor, IOType.SoundPlayer, IOType.RGBLight, IOType.ColorSensor, IOType.MoveSensor, IOType.Voltage, IOType.Current
    };

    private static SimulatedHubs world;

    private readonly List<Hub> hubs = new List<Hub>();
    private bool started;
    private bool scanning;
    private BluetoothState bluetoothState = BluetoothState.Unknown;
    private float nextAdvertising;
    internal int logLevel;
    internal bool logCallbacks;

    private class Hub
    {
        public string Name;
        public string DeviceID;
        public bool On;
        public DeviceState State = DeviceState.DisconnectedNotAdvertising;
        public float InterrogatedAt;
        public int Power;
        public bool Held;
        public float Count;
        public float SentSpeed = float.NaN;
        public int SentCount = -1;
        public int LightColor;
        public int BatteryLevel = 100;
        public readonly List<int> Sounds = new List<int>();
        public readonly Dictionary<int, int> Modes = new Dictionary<int, int>();

        public bool Connected => State == DeviceState.InterrogationFinished;
    }

    internal static SimulatedHubs World
    {
        get
        {
            if (world == null)
            {
                GameObject worldObject = new GameObject("SimulatedHubs");
                DontDestroyOnLoad(worldObject);
                world = worldObject.AddComponent<SimulatedHubs>();
            }
            return world;
        }
    }

    /// <summary>
    /// The hub switches on and advertises. Returns its device ID.
    /// </summary>
    public static string Appear(string name)
    {
        Hub hub = World.hubs.Find(h => h.Name == name);
        if (hub == null)
        {
            hub = new Hub { Name = name, DeviceID = MacAddress(name) };
            World.hubs.Add(hub);
        }
        if (!hub.On)
        {
            hub.On = true;
            World.SetState(hub, DeviceState.DisconnectedAdvertising, World.scanning);
        }
        return hub.DeviceID;
    }

    public static void TagColor(string hub, int colorCode)
    {
        Hub found = World.Find(hub);
        int port = Array.IndexOf(Ports, IOType.ColorSensor);
        if (found.Connected && World.ModeOf(found, port) == (int)LEGOColorSensor.LEColorSensorMode.Tag)
        {
            World.SendValue(found, port, (int)LEGOColorSensor.LEColorSensorMode.Tag, colorCode);
        }
    }

    /// <summary>
    /// A hand holds the train still, or lets it go: while held its wheels do not turn, whatever the
    /// motor power.
    /// </summary>
    public static void Hold(string hub, bool held)
    {
        World.Find(hub).Held = held;
    }

    public static void Battery(string hub, int level)
    {
        Hub found = World.Find(hub);
        found.BatteryLevel = level;
        if (found.Connected)
        {
            World.SendDevice(found, "DidUpdateBatteryLevel", new JObject { ["BatteryLevel"] = level });
        }
    }

    public static void Alert(string hub, HubAlertType alert, bool isActive = true)
    {
        Hub found = World.Find(hub);
        if (found.Connected)
        {
            World.SendDevice(found, "DidUpdateAlert", new JObject { ["AlertType"] = (int)alert, ["IsActive"] = isActive });
        }
    }

    /// <summary>
    /// The hub switches off: it stops advertising and drops its connection.
    /// </summary>
    public static void Off(string hub)
    {
        Hub found = World.Find(hub);
        found.On = false;
        World.SetState(found, DeviceState.DisconnectedNotAdvertising, true);
    }

    public static int MotorPower(string hub)
    {
        return World.Find(hub).Power;
    }

    public static int LightColor(string hub)
    {
        return World.Find(hub).LightColor;
    }

    public static IList<int> Sounds(string hub)
    {
        return World.Find(hub).Sounds;
    }

    internal void StartSdk()
    {
        started = true;
        UpdateBluetoothState();
    }

    /// <summary>
    /// {"CommandName": "Scan" | "StopScanning" | "ConnectToDevice" | "DisconnectDevice", "DeviceID"}
    /// </summary>
    internal void ManagerCommand(JObject command)
    {
        UpdateBluetoothState();
        Hub hub = hubs.Find(h => h.DeviceID == (string)command["DeviceID"]);
        switch ((string)command["CommandName"])
        {
            case "Scan":
                if (bluetoothState == BluetoothState.On && !scanning)
                {
                    SetScanning(true);
                    Advertise();
                }
                break;
            case "StopScanning":
                SetScanning(false);
                break;
            case "ConnectToDevice":
                if (hub != null && hub.On && hub.State == DeviceState.DisconnectedAdvertising && bluetoothState == BluetoothState.On)
                {
                    SetState(hub, DeviceState.Connecting, true);
                    SetState(hub, DeviceState.Interrogating, true);
                    hub.InterrogatedAt = Time.time + InterrogationSeconds;
                }
                break;
            case "DisconnectDevice":
                if (hub != null && hub.On)
                {
                    SetState(hub, DeviceState.DisconnectedAdvertising, true);
                }
                break;
        }
    }

    /// <summary>
    /// Motor power and brake, light colour, sounds, and the mode a port reports in.
    /// </summary>
    internal void ServiceCommand(string deviceID, int portID, JObject command)
    {
        Hub hub = hubs.Find(h => h.DeviceID == deviceID);
        if (hub == null || !hub.Connected)
        {
            return;
        }

        switch ((string)command["CommandName"])
        {
            case "SetPower":
                hub.Power = (int)command["Power"];
                break;
            case "Brake":
            case "Drift":
                hub.Power = 0;
                break;
            case "SetColorIndex":
                hub.LightColor = (int)command["ColorIndex"];
                break;
            case "PlaySoundIndex":
                hub.Sounds.Add((int)command["Value"]);
                break;
            case "UpdateInputFormat":
                hub.Modes[portID] = (int)command["Mode"];
                hub.SentSpeed = float.NaN;
                hub.SentCount = -1;
                Send("LEServiceDidUpdateInputFormat", new JObject
                {
                    ["DeviceID"] = deviceID, ["PortID"] = portID, ["InputFormat"] = new JObject { ["Mode"] = hub.Modes[portID] }
                });
                break;
        }
    }

    private void Update()
    {
        if (!started)
        {
            return;
        }

        UpdateBluetoothState();

        foreach (Hub hub in hubs)
        {
            if (hub.State == DeviceState.Interrogating && Time.time >= hub.InterrogatedAt)
            {
                FinishInterrogation(hub);
            }
            else if (hub.Connected)
            {
                Drive(hub);
            }
        }

        if (scanning && Time.time >= nextAdvertising)
        {
            Advertise();
        }
    }

    private void UpdateBluetoothState()
    {
        BluetoothState state = !AndroidBridgeStandIn.BluetoothOn ? BluetoothState.Off
            : !AndroidBridgeStandIn.LocationPermissionGranted ? BluetoothState.MissingLocationPermission : BluetoothState.On;
        if (state == bluetoothState)
        {
            return;
        }

        bluetoothState = state;
        SendDevice(null, "DidUpdateBluetoothState", new JObject { ["State"] = (int)state });
        if (state != BluetoothState.On)
        {
            Log(LEGOLogger.LEGOLogLevel.Warn, "Bluetooth " + state);
            SetScanning(false);
            foreach (Hub hub in hubs.FindAll(h => h.State != DeviceState.DisconnectedNotAdvertising))
            {
                SetState(hub, DeviceState.DisconnectedNotAdvertising, true);
            }
        }
    }

    private void FinishInterrogation(Hub hub)
    {
        for (int port = 0; port < Ports.Length; port++)
        {
            SendDevice(hub, "DidAddService", new JObject
            {
                ["ConnectInfo"] = new JObject
                {
                    ["PortID"] = port, ["HardwareRevision"] = "1.0.0.0", ["SoftwareRevision"] = "1.0.0.0", ["Type"] = (int)Ports[port],
                    ["PortID1"] = 0, ["PortID2"] = 0, ["VirtualConnection"] = false
                },
                ["IsInternalService"] = true
            });
        }
        SendDevice(hub, "DidUpdateBatteryLevel", new JObject { ["BatteryLevel"] = hub.BatteryLevel });
        SetState(hub, DeviceState.InterrogationFinished, true);
    }

    /// <summary>
    /// The speed follows the motor power, and the tacho count grows with the distance run either way.
    /// </summary>
    private void Drive(Hub hub)
    {
        int port = Array.IndexOf(Ports, IOType.MoveSensor);
        int mode = ModeOf(hub, port);
        int speed = hub.Held ? 0 : hub.Power;
        hub.Count += Math.Abs(speed) * CountsPerPowerPerSecond * Time.deltaTime;

        if (mode == (int)LEGOMoveSensor.LEMoveSensorMode.Speed && hub.SentSpeed != speed)
        {
            hub.SentSpeed = speed;
            SendValue(hub, port, mode, speed);
        }
        else if (mode == (int)LEGOMoveSensor.LEMoveSensorMode.Count && hub.SentCount != (int)hub.Count)
        {
            hub.SentCount = (int)hub.Count;
            SendValue(hub, port, mode, hub.SentCount);
        }
    }

    private void Advertise()
    {
        nextAdvertising = Time.time + AdvertisingInterval;
        foreach (Hub hub in hubs)
        {
            if (hub.On && (hub.State == DeviceState.DisconnectedAdvertising || hub.State == DeviceState.DisconnectedNotAdvertising))
            {
                SetState(hub, DeviceState.DisconnectedAdvertising, true);
            }
        }
    }

    private void SetScanning(bool scan)
    {
        if (scanning != scan)
        {
            scanning = scan;
            SendDevice(null, "DidUpdateScanState", new JObject
            {
                ["State"] = (int)(scan ? DeviceManagerState.Scanning : DeviceManagerState.NotScanning)
            });
        }
    }

    /// <summary>
    /// A hub that leaves a connection loses its power, count and port modes.
    /// </summary>
    private void SetState(Hub hub, DeviceState state, bool report)
    {
        if (state == DeviceState.DisconnectedAdvertising || state == DeviceState.DisconnectedNotAdvertising)
        {
            hub.Power = 0;
            hub.Count = 0;
            hub.Modes.Clear();
        }
        hub.State = state;
        if (report)
        {
            Log(LEGOLogger.LEGOLogLevel.Info, hub.Name + ": " + state);
            SendDevice(null, "DidUpdateDeviceState", new JObject
            {
                ["DeviceID"] = hub.DeviceID, ["State"] = (int)state, ["SystemType"] = (int)DeviceSystemType.LEGODuplo,
                ["SystemDeviceNumber"] = 0,
                ["DeviceInfo"] = new JObject
                {
                    ["FirmwareRevision"] = "1.0.0.0", ["HardwareRevision"] = "1.0.0.0", ["SoftwareRevision"] = "1.0.0.0",
                    ["RadioFirmwareVersion"] = "1.0"
                }
            });
        }
    }

    private void SendValue(Hub hub, int port, int mode, float value)
    {
        Send("LEServiceDidUpdateValueData", new JObject
        {
            ["DeviceID"] = hub.DeviceID, ["PortID"] = port,
            ["Value"] = new JObject { ["Mode"] = mode, ["SIValues"] = new JArray(value), ["RawValues"] = new JArray(value) }
        });
    }

    /// <summary>
    /// A message for the hub (null: for the device manager) in the device callbacks' form.
    /// </summary>
    private void SendDevice(Hub hub, string name, JObject message)
    {
        if (hub != null)
        {
            message.AddFirst(new JProperty("DeviceID", hub.DeviceID));
        }
        Send("LEGODeviceMessage_Native_to_Unity", new JObject
        {
            ["CommandHandler"] = hub == null ? "LEGODeviceManager" : "LEGODevice", ["CommandName"] = name, ["Message"] = message
        });
    }

    /// <summary>
    /// The native logger: a line at or above its level reaches LEGOLogger while log callbacks are
    /// enabled; otherwise it goes to logcat, which is not kept here.
    /// </summary>
    private void Log(LEGOLogger.LEGOLogLevel level, string message)
    {
        if (logCallbacks && (int)level >= logLevel)
        {
            LEGOLogger.LELoggerDidLogMessage(new JObject { ["Message"] = message, ["Level"] = (int)level }.ToString(Formatting.None));
        }
    }

    private void Send(string method, JObject message)
    {
        if (started)
        {
            UnityPlayerStandIn.UnitySendMessage(LEGODeviceManager.GameObjectName, method, message.ToString(Formatting.None));
        }
    }

    private int ModeOf(Hub hub, int port)
    {
        int mode;
        return hub.Modes.TryGetValue(port, out mode) ? mode : -1;
    }

    private Hub Find(string name)
    {
        Hub hub = hubs.Find(h => h.Name == name);
        if (hub == null)
        {
            throw new ArgumentException("No hub named " + name);
        }
        return hub;
    }

    /// <summary>
    /// A fixed address made from the name, in the "AA:BB:CC:DD:EE:FF" form of Android device IDs.
    /// </summary>
    private static string MacAddress(string name)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(name));
            return BitConverter.ToString(hash, 0, 6).Replace('-', ':');
        }
    }
}
