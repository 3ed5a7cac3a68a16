/*
 * Covers the smaller utilities one test at a time: frame-property replay, the assert helpers, the
 * web browser, the SDK logger, math, enum, GameObject and type utilities, grid ids and
 * MonoSingleton. Replayed, Placed, Created and Wagon are fixtures used by those tests. Logs
 * captures every Unity log line raised while an action runs, formatted as type and text, for
 * example "Warning Minor assert failed: slow".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlleTo.DataRecorder.BackEnd;
using Core.DataTypes;
using Modules.UI;
using SmartWebBrowser;
using UnityEngine;
using Utility;
using Xunit;
using ZenvaRio;
using Object = UnityEngine.Object;
using Check = Torrotor.Framework.Diagnostics.Assert;
using Kind = AlleTo.DataRecorder.BackEnd.FrameProperty.PropertyType;

/// <summary>
/// Replay target whose private methods are reached by name from frame properties; each appends its
/// argument to Got in call order.
/// </summary>
public class Replayed : MonoBehaviour
{
    public readonly List<object> Got = new List<object>();
    void SetSpeed(int speed) => Got.Add(speed);
    void SetLabel(string label) => Got.Add(label);
}

/// <summary>
/// Placed is added to the scene by hand, while Created never is, so Created.Instance must create
/// its own object.
/// </summary>
public class Placed : MonoSingleton<Placed> { }
public class Created : MonoSingleton<Created> { }
/// <summary>
/// Smallest concrete View, used to check that the type lists find subclasses of View.
/// </summary>
public class Wagon : View { protected override IEnumerator Initialize_Internal() { yield break; } }

/// <summary>The smaller public parts: data recorder, asserts, web browser, SDK logger, utilities and ids.</summary>
public class RemainingTests
{
    /// <summary>
    /// Wheels has a Description and Light has none, so GetAttribute can be checked in both cases.
    /// </summary>
    [Flags] public enum Parts { None = 0, [Description("wheels")] Wheels = 1, Light = 2, Horn = 4 }

    static List<string> Logs(Action action)
    {
        var logs = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => logs.Add(type + " " + text);
        Application.logMessageReceived += onLog;
        // The handler is removed in finally, so a throwing action does not leave it subscribed to
        // later logs.
        try { action(); } finally { Application.logMessageReceived -= onLog; }
        return logs;
    }

    [Fact]
    public void FramePropertiesReplayPosesMessagesAndInstantiatedObjects()
    {
        Host.Reset();
        var target = new GameObject("Train").AddComponent<Replayed>();
        // A Location value is "flag:(position):(euler angles)"; the second one, with x 2001, must
        // be ignored, since the first pose is still in place afterwards.
        new FrameProperty((int)Kind.Location, "false:(1, 2, 3):(0, 90, 0)", 0).Apply(target.transform);
        new FrameProperty((int)Kind.Location, "false:(2001, 0, 0):(0, 0, 0)", 0).Apply(target.transform);
        Assert.Equal(new Vector3(1, 2, 3), target.transform.position);
        Assert.Equal(90f, target.transform.eulerAngles.y, 3);

        new FrameProperty((int)Kind.Integer, "SetSpeed:7", 0).Apply(target.transform);
        new FrameProperty((int)Kind.Vector3AndInt, "SetLabel:(1, 2, 3):4", 0).Apply(target.transform);
        // The integer value reaches SetSpeed as 7, while the Vector3AndInt text after the method
        // name reaches SetLabel unparsed, as "(1, 2, 3):4".
        Assert.Equal(new object[] { 7, "(1, 2, 3):4" }, target.Got);

        // An Instantiate value needs no target, so Apply gets null; the clone is placed at the
        // given local position.
        new FrameProperty((int)Kind.Instantiate, "LEGO/HighscoreItem:true:(5, 0, 0):(0, 0, 0)", 3).Apply(null);
        Assert.Equal(new Vector3(5, 0, 0), GameObject.Find("HighscoreItem(Clone)").transform.localPosition);
    }

    [Fact]
    public void AssertsLogFailedConditionsAndCheckNamedFlags()
    {
        var logs = Logs(() =>
        {
            Check.Critical(true, "never");
            Check.Minor(false, "slow");
            Check.CriticalFormat(false, "{0} lost", "hub");
            Check.SetFlag("Connected");
            Check.HasFlag("Connected", "never");
            Check.DoesntHaveFlag("Connected", "connected twice");
            Check.UnsetFlag("Connected");
            Check.HasFlag("Connected", "not connected");
        });
        // A passing Critical and a HasFlag on a set flag log nothing; Minor logs a warning, the
        // others errors, and CriticalFormat fills in its argument before logging.
        Assert.Equal(new[] { "Warning Minor assert failed: slow", "Error Critical assert failed: hub lost",
            "Error Critical assert failed: connected twice", "Error Critical assert failed: not connected" }, logs);
    }

    [Fact]
    public void WebBrowserOpensTheUrlInACustomTab()
    {
        Host.Reset();
        WebBrowser.Open("https://example.com/help?lang=en");
        // Host records the URL instead of opening it, exactly once and unchanged.
        Assert.Equal(new[] { "https://example.com/help?lang=en" }, Host.OpenedUrls);
    }

    [Fact]
    public void SdkLoggerPassesOnNativeLinesAtItsLevelWhileCallbacksAreEnabled()
    {
        Host.Reset();
        LEGODeviceManager.Initialize();
        Host.SetLocationPermission(true);
        var lines = new List<string>();
        LEGOLogger.OnLogMessage = (level, message) => lines.Add(level + " " + message);
        SimulatedHubs.Appear("Blue");
        LEGODeviceManager.Instance.Scan();
        Host.Step(2);
        // Callbacks start disabled, so nothing arrives even while a hub appears and a scan runs.
        Assert.Empty(lines);

        LEGOLogger.SetLogCallbacksEnabled(true);
        LEGOLogger.SetLogLevel(LEGOLogger.LEGOLogLevel.Warn);
        SimulatedHubs.Off("Blue");
        Host.SetBluetooth(false);
        Host.Step(2);
        // At Warn level, switching Bluetooth off gives exactly one line.
        Assert.Equal(new[] { "Warn Bluetooth Off" }, lines);

        LEGOLogger.SetLogLevel(LEGOLogger.LEGOLogLevel.Info);
        SimulatedHubs.Appear("Blue");
        Host.SetBluetooth(true);
        LEGODeviceManager.Instance.Scan();
        Host.Step(2);
        // Lowering the level to Info lets the hub's state line through.
        Assert.Equal("Info Blue: DisconnectedAdvertising", lines.Last());
        // OnLogMessage is static, so it is cleared to stop later tests from writing into this
        // list.
        LEGOLogger.OnLogMessage = null;
    }

    [Fact]
    public void NumbersRescaleAndMirrorWithinTheirRange()
    {
        // 12.5 is a quarter of the way from 10 to 20, which maps onto 100 to 0 as 100 - 0.25 * 100
        // = 75.
        Assert.Equal(75f, MathUtil.Rescale(10, 20, 100, 0, 12.5f));
        Assert.Equal(0.75f, MathUtil.RescaleFromInt(0, 4, 0, 1, 3));
        // Mirroring within 0 to 10 gives 10 - 2 = 8; the value 12, outside the range, logs one
        // line and comes back unchanged.
        Assert.Equal(8f, NumberUtility.ReverseNumberWithinRange(2, 0, 10));
        float outside = 0;
        Assert.Single(Logs(() => outside = NumberUtility.ReverseNumberWithinRange(12, 0, 10)));
        Assert.Equal(12f, outside);
    }

    [Fact]
    public void EnumFlagsCombineAndNamesParse()
    {
        var parts = Parts.Wheels.Append(Parts.Horn);
        Assert.Equal(Parts.Wheels | Parts.Horn, parts);
        Assert.True(parts.Has(Parts.Horn));
        // Has requires every bit of its argument, so Horn | Light fails because Light is not set;
        // Remove still clears Horn when Light is absent.
        Assert.False(parts.Has(Parts.Horn | Parts.Light));
        Assert.Equal(Parts.Wheels, parts.Remove(Parts.Horn | Parts.Light));

        Assert.True(EnumUtility.TryParse("light", false, out Parts parsed));
        Assert.Equal(Parts.Light, parsed);
        // With the flag false, "light" matches Light despite its case; with true it fails and
        // parsed is reset to None.
        Assert.False(EnumUtility.TryParse("light", true, out parsed));
        Assert.Equal(Parts.None, parsed);

        Assert.Equal("wheels", Parts.Wheels.GetAttribute<DescriptionAttribute>().Description);
        Assert.Null(Parts.Light.GetAttribute<DescriptionAttribute>());
    }

    [Fact]
    public void SetParentAndAlignFitsTheChildAndDestroyChildrenCanSkipHiddenOnes()
    {
        Host.Reset();
        var parent = new GameObject("Panel");
        parent.AddComponent<RectTransform>();
        parent.layer = 5;
        var row = new GameObject("Row");
        var rect = row.AddComponent<RectTransform>();
        rect.position = new Vector3(0, 0, 5);
        rect.localScale = new Vector3(2, 2, 2);
        row.SetParentAndAlign(parent);
        // A RectTransform child is stretched to its parent's anchors with zero size, its local
        // position and scale reset, and takes the parent's layer 5.
        Assert.Equal((Vector2.zero, Vector2.one, Vector2.zero), (rect.anchorMin, rect.anchorMax, rect.sizeDelta));
        Assert.Equal((Vector3.zero, Vector3.one, 5), (rect.localPosition, rect.localScale, row.layer));

        var hidden = new GameObject("Hidden");
        hidden.transform.position = new Vector3(1, 1, 1);
        hidden.SetParentAndAlign(parent);
        // A plain Transform is aligned too: its world position (1, 1, 1) becomes local zero.
        Assert.Equal(Vector3.zero, hidden.transform.localPosition);
        hidden.SetActive(false);
        // With true, inactive children are skipped, so Row is destroyed and Hidden stays.
        GameObjectUtility.DestroyChildren(parent.transform, true);
        Assert.Equal(1, parent.transform.childCount);
        Assert.Equal("Hidden", parent.transform.GetChild(0).name);
    }

    [Fact]
    public void TypeListsOfferAnEmptyChoiceAndTheAssignableTypes()
    {
        var views = ViewUtility.GetScreensTypes().Cast<Type>().ToList();
        // Each list starts with null as the empty choice, and the abstract base View itself is
        // left out.
        Assert.Null(views[0]);
        Assert.Contains(typeof(Wagon), views);
        Assert.DoesNotContain(typeof(View), views);
        Assert.Contains("Wagon", ViewUtility.GetScreenTypesAsStrings(false).Cast<string>());
        Assert.Equal(new[] { null, typeof(Wagon) }, ViewUtility.GetScreenTypeInheritingFrom(typeof(Wagon)).Cast<Type>());
        // A type unrelated to View yields only the empty choice.
        Assert.Equal(new Type[] { null }, ViewUtility.GetScreenTypeInheritingFrom(typeof(string)).Cast<Type>());
        Assert.Equal(new[] { null, typeof(Wagon) }, TypeUtility.GetTypes<Wagon>().Cast<Type>());
        Assert.Equal(new[] { null, typeof(Wagon).AssemblyQualifiedName }, TypeUtility.GetTypesAsString<Wagon>().Cast<string>());
    }

    [Fact]
    public void GridIdsCompareByCoordinatesAndIdsRehashAfterLoading()
    {
        var tile = new TileId(1, 2);
        Assert.True(tile + new TileId(3, 4) == new TileId(4, 6));
        Assert.True(new TileId(4, 6) - tile == new TileId(3, 4));
        // From (1, 2) to (4, 6) the offset is (3, 4), so the squared distance is 9 + 16 = 25.
        Assert.Equal(25f, tile.SqrDistanceTo(new TileId(4, 6)));
        // Equality compares more than the hash: Invalid equals neither (0, 0) nor (-1, -1).
        Assert.False(SquareId.Invalid == new SquareId(0, 0));
        Assert.False(SquareId.Invalid == new SquareId(-1, -1)); // the same hash
        Assert.True(JsonUtility.FromJson<TileId>(JsonUtility.ToJson(tile)) == tile);
        // The stored hash 1 is not trusted: after loading, the id still equals a new SoundId with
        // the same name.
        Assert.True(JsonUtility.FromJson<SoundId>("{\"id\":\"Music\",\"hash\":1}") == new SoundId("Music"));
    }

    [Fact]
    public void MonoSingletonFindsOrCreatesItsObjectAndCreatesItAgainOnceDestroyed()
    {
        Host.Reset();
        var placed = new GameObject("Placed here").AddComponent<Placed>();
        // Instance first finds a component already in the scene; otherwise it creates an object
        // named after the type.
        Assert.Same(placed, Placed.Instance);
        Assert.Equal("Created", Created.Instance.name);
        Assert.Same(Created.Instance, Object.FindObjectOfType<Created>());

        Object.Destroy(placed.gameObject);
        // After the placed object is destroyed and one frame runs, Instance creates a new one.
        Host.Step();
        Assert.True(Placed.Instance != null && Placed.Instance != placed);
    }
}
