/*
 * Tests the core helpers: the JSON parser and writer, AppConfig text parsing, UEventHandler
 * listeners, Crc8 and the id types. The module initializer points UNITY_PERSISTENT_DATA_PATH at a
 * new temporary folder before any test runs, and the assembly attribute makes the tests of every
 * class in the assembly run one at a time. The JSON test swaps the current culture and restores it
 * in a finally block.
 */
using System;
using System.Linq;
using System.Text;
using Core.Config;
using Core.DataTypes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSettings
{
    /// <summary>Each test run keeps its saved settings in a folder of its own.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init() => Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
        System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-tests-" + Guid.NewGuid().ToString("N")));
}

public class CoreTests
{
    [Fact]
    public void JsonSerializerParsesANativeDeviceMessage()
    {
        // Covers a string holding a comma, an int, a float, a bool, an int array and a null inside
        // a nested message object.
        var message = "{\"CommandHandler\":\"LEGODevice\",\"CommandName\":\"DeviceDidChangeName\","
            + "\"Message\":{\"DeviceID\":\"hub-1\",\"Name\":\"Train, blue\",\"PortID\":1,\"Voltage\":7.5,"
            + "\"VirtualConnection\":false,\"Ports\":[0,32],\"Alert\":null}}";

        var dict = JSONSerializer.ParseJSON(message).GetDictionary();
        Assert.Equal("LEGODevice", dict["CommandHandler"].GetString());
        Assert.Equal("DeviceDidChangeName", dict["CommandName"].GetString());

        var body = dict["Message"].GetDictionary();
        Assert.Equal("hub-1", body["DeviceID"].GetString());
        Assert.Equal("Train, blue", body["Name"].GetString());
        Assert.Equal(1, body["PortID"].GetInt());
        Assert.Equal(7.5f, body["Voltage"].GetFloat());
        Assert.False(body["VirtualConnection"].GetBool());
        Assert.Equal(new[] { 0, 32 }, body["Ports"].GetArray().Select(n => n.GetInt()));
        // A JSON null reads back through GetString as an empty string.
        Assert.Equal("", body["Alert"].GetString());

        // Empty input parses to an empty array.
        Assert.Empty(JSONSerializer.ParseJSON("").GetArray());

        // Nested and empty containers and brackets inside text keep the items around them.
        var nested = JSONSerializer.ParseJSON("[[1,2],3,{\"b\":{},\"c\":\"x{y[z\",\"d\":4,\"a\":[]},5]").GetArray();
        Assert.Equal(4, nested.Length);
        Assert.Equal(3, nested[1].GetInt());
        var inner = nested[2].GetDictionary();
        Assert.Equal(JSONSerializer.JSONNodeType.Array, inner["a"].Type);
        Assert.Equal("x{y[z", inner["c"].GetString());
        Assert.Equal(4, inner["d"].GetInt());
        Assert.Equal(5, nested[3].GetInt());

        // Written back as JSON that parses again, whatever the culture's decimal separator.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // German formatting uses a comma as decimal separator, so the expected text pins the
        // writer to "1.5" in any culture.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            var node = JSONSerializer.ConvertDictionaryToJSONNode(new System.Collections.Generic.Dictionary<string, object> { { "f", 1.5 }, { "s", "say \"hi\"" } });
            Assert.Equal(1.5f, node.GetDictionary()["f"].GetFloat());
            var json = JSONSerializer.JSONNodeToString(node);
            // The writer puts " : " between key and value, no space after commas, and escapes
            // quotes with a backslash.
            Assert.Equal("{\"f\" : 1.5,\"s\" : \"say \\\"hi\\\"\"}", json);
            Assert.Equal(1.5f, JSONSerializer.ParseJSON(json).GetDictionary()["f"].GetFloat());
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ConfigFilesReadKeyValueLinesAndThrowOnAKnownKeyWithoutValue()
    {
        Assert.Equal("1", VersionUtil.Revision);

        // "Environment" is read although the other keys are lower case, and the unknown key other
        // is ignored.
        var config = new AppConfig("Environment=dev\nserverurl=http://localhost\ngameversion=1.0.3\nother=x\n");
        Assert.Equal("dev", config.Environment);
        Assert.Equal("1.0.3", config.GameVersion);
        Assert.Equal("http://localhost", config.ServerUrl);

        // A known key on a line without "=" throws IndexOutOfRangeException.
        Assert.Throws<IndexOutOfRangeException>(() => new AppConfig("environment\ngameversion=1"));
        // With CRLF endings the value still comes back without a trailing carriage return.
        Assert.Equal("http://localhost", new AppConfig("serverurl=http://localhost\r\ngameversion=1\r\n").ServerUrl);
    }

    [Fact]
    public void UEventHandlerKeepsPlainListenersAndDropsOneShotOnesAfterInvoke()
    {
        var handler = new UEventHandler();
        // A handler with no listeners compares equal to null through its == operator.
        Assert.True(handler == null);
        int plain = 0, once = 0;
        UEventHandler.EventHandler onPlain = () => plain++;
        handler.AddListener(onPlain);
        handler.AddConsumableListener(() => once++);
        Assert.True(handler != null);

        handler.Invoke();
        handler.Invoke();
        // Plain listeners run on every Invoke, the consumable one only on the first.
        Assert.Equal(2, plain);
        Assert.Equal(1, once);

        handler.RemoveListener(onPlain);
        handler.Invoke();
        Assert.Equal(2, plain);
        // Once the plain listener is removed and the consumable one used, the handler counts as
        // null again.
        Assert.True(handler == null);
    }

    [Fact]
    public void Crc8ComputesAndChecksInReverseByteOrder()
    {
        var data = Encoding.ASCII.GetBytes("987654321");
        byte crc = Crc8.CRC8_Cal(data);
        Assert.Equal(0xFB, crc);
        // CRC8_Chk gives 0 for the matching checksum and nonzero when a single bit of it is
        // flipped.
        Assert.Equal(0, Crc8.CRC8_Chk(data, crc));
        Assert.NotEqual(0, Crc8.CRC8_Chk(data, (byte)(crc ^ 1)));
    }

    [Fact]
    public void IdsCompareByHash()
    {
        Assert.True(new SoundId("Music") == new SoundId("Music"));
        Assert.True(new SoundId("Music") != new SoundId("Click"));
        // An id made from a string equals one made from that string's GetHashCode, so ids carry
        // only the hash.
        Assert.True(new Id<SoundId>("Music").Equals(new Id<SoundId>("Music".GetHashCode())));
        Assert.False(new SoundId("Music") == null);
        // An id made from an empty string is not valid.
        Assert.False(new GenericId("").IsValid);
        Assert.True(new GenericId("vfx").IsValid);
        Assert.Equal(7, new Id<SoundId>(7).Clone().Hash);
    }
}
