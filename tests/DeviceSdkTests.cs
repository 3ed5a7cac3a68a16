/*
 * Feeds JSON strings to the LEGODeviceManager object through SendMessage, as the native side
 * would, and checks what the manager builds from them. A device state message creates the device
 * and raises OnDeviceStateUpdated, a DidAddService message adds a move sensor to that device, and
 * value messages reach the sensor by DeviceID and PortID, mode 1 into Count and mode 0 into Speed.
 * Messages that are not JSON or name an unknown hub must not throw or raise state updates.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZenvaRio;

public class DeviceSdkTests
{
    class MoveSensorListener : ILEGOMoveSensorDelegate
    {
        /// <summary>
        /// Records only count updates, so speed updates leave the list unchanged.
        /// </summary>
        public readonly List<LEGOValue> Counts = new List<LEGOValue>();
        public void DidUpdateSpeed(LEGOMoveSensor moveSensor, LEGOValue oldSpeed, LEGOValue newSpeed) { }
        public void DidUpdateCount(LEGOMoveSensor moveSensor, LEGOValue oldCount, LEGOValue newCount) => Counts.Add(newCount);
    }

    /// <summary>
    /// Finds the manager by the object name LEGODeviceManager, which the test expects Initialize to
    /// have created.
    /// </summary>
    static void Native(string method, string json) => GameObject.Find("LEGODeviceManager").SendMessage(method, json);

    [Fact]
    public void CallbackMessagesAreParsedIntoHubsServicesAndValues()
    {
        Host.Reset();
        LEGODeviceManager.Initialize();
        var updates = new List<(ILEGODevice device, DeviceState from, DeviceState to)>();
        LEGODeviceManager.Instance.OnDeviceStateUpdated += (d, from, to) => updates.Add((d, from, to));

        Native("LEGODeviceMessage_Native_to_Unity", "{\"CommandHandler\":\"LEGODeviceManager\",\"CommandName\":\"DidUpdateDeviceState\","
            + "\"Message\":{\"DeviceID\":\"0A:1B:2C:3D:4E:5F\",\"State\":4,\"SystemType\":1,\"SystemDeviceNumber\":32,"
            + "\"DeviceInfo\":{\"FirmwareRevision\":\"1.6.2.0\",\"HardwareRevision\":\"0.5.0.0\",\"SoftwareRevision\":\"2.0.0.1\",\"RadioFirmwareVersion\":\"v1, r2\"}}}");
        var device = Assert.Single(updates).device;
        // As asserted here, State 4 reads as InterrogationFinished and SystemType 1 as LEGODuplo.
        Assert.Equal(("0A:1B:2C:3D:4E:5F", DeviceState.InterrogationFinished, DeviceSystemType.LEGODuplo, 32), (device.DeviceID, device.State, device.SystemType, device.SystemDeviceNumber));
        Assert.Equal(("1.6.2.0", "v1, r2"), (device.DeviceInfo.FirmwareRevision.ToString(), device.DeviceInfo.RadioFirmwareVersion));

        Native("LEGODeviceMessage_Native_to_Unity", "{\"CommandHandler\":\"LEGODevice\",\"CommandName\":\"DidAddService\",\"Message\":{\"DeviceID\":\"0A:1B:2C:3D:4E:5F\","
            + "\"ConnectInfo\":{\"PortID\":18,\"HardwareRevision\":\"1.0.0.0\",\"SoftwareRevision\":\"1.0.0.0\",\"Type\":2,\"PortID1\":0,\"PortID2\":0,\"VirtualConnection\":false},\"IsInternalService\":true}}");
        // The only service on the device must be a LEGOMoveSensor built from port 18 with Type 2.
        var sensor = Assert.IsType<LEGOMoveSensor>(Assert.Single(device.Services));
        Assert.Equal((18, IOType.MoveSensor), (sensor.ConnectInfo.PortID, sensor.ConnectInfo.Type));

        var listener = new MoveSensorListener();
        sensor.RegisterDelegate(listener);
        // The mode 1 message with two SI values produces one DidUpdateCount call; the mode 0
        // message that follows sets Speed and adds nothing to Counts.
        Native("LEServiceDidUpdateValueData", "{\"DeviceID\":\"0A:1B:2C:3D:4E:5F\",\"PortID\":18,\"Value\":{\"Mode\":1,\"SIValues\":[12.5,-3],\"RawValues\":[12]}}");
        Native("LEServiceDidUpdateValueData", "{\"DeviceID\":\"0A:1B:2C:3D:4E:5F\",\"PortID\":18,\"Value\":{\"Mode\":0,\"SIValues\":[40],\"RawValues\":[40]}}");
        var count = Assert.Single(listener.Counts);
        Assert.Equal(new[] { 12.5f, -3f }, count.SIValues);
        Assert.Equal(12, (int)sensor.Count.RawValues[0]);
        Assert.Equal(40f, sensor.Speed.SIValues[0]);

        // A broken message or an unknown hub is logged, not thrown.
        Native("LEGODeviceMessage_Native_to_Unity", "{\"CommandHandler\":\"LEGODevice\",\"CommandName\":\"DidUpdateBatteryLevel\",\"Message\":{\"DeviceID\":\"nobody\"}}");
        Native("LEGODeviceMessage_Native_to_Unity", "not json");
        // Still a single state update, and the test reaching here shows neither message threw.
        Assert.Single(updates);
    }
}
