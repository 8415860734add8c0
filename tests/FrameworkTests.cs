// Rules of the CalbeVio parts this game does not start: multiplayer messages, support codes, survey, DataBindingV2.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalbeVio.Ads.Survey.Pollfish;
using CalbeVio.Multiplayer;
using CalbeVio.Multiplayer.EditorDummy;
using CalbeVio.Multiplayer.Game;
using CalbeVio.Multiplayer.GooglePlayGames;
using CalbeVio.Multiplayer.Message;
using CalbeVio.Support;
using CalbeVio.UI.DataBindingV2;
using UnityEngine;
using Xunit;

/// <summary>
/// Names the collection that every test class starting from an emptied engine joins; it carries no
/// fixture, so each such class calls Engine.Fresh itself, and with parallel runs turned off they
/// never share the engine at the same moment.
/// </summary>
[CollectionDefinition("engine")]
public class EngineCollection {}

public static class Engine
{
    /// <summary>Empties the engine and gives it a fresh data folder, which it returns.</summary>
    public static string Fresh()
    {
        // The reset comes before the new data path is set, so the path chosen here is the one the
        // emptied engine keeps.
        EngineDriver.Reset();
        // The GUID in "N" form (32 hex digits, no dashes) gives each call a folder no earlier test
        // has written to.
        var dir = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // Files the engine persists during the test land in this folder; PersistenceTests keeps
        // the returned path to point a second, reset engine at the same files.
        EngineDriver.SetDataPath(dir);
        return dir;
    }
}

// ChatMessage is abstract: each game declares its chat messages with their type and protocol.
public class ChatV1 : ChatMessage
{
    /// <summary>
    /// The empty-text constructor lets Settings list a sample instance of each chat class for the
    /// message factory.
    /// </summary>
    public ChatV1() : base("") {}
    public ChatV1(string text) : base(text) {}
    /// <summary>
    /// Type 5 and protocol 1 are the first two bytes ToNetwork writes, and the pair by which
    /// FromNetwork chooses this class.
    /// </summary>
    public override byte MessageType { get { return 5; } }
    public override byte ProtocolVersion { get { return 1; } }
    public override void Handle() {}
}

/// <summary>
/// Same message type as ChatV1, other protocol: only the second header byte tells the factory which
/// of the two to build.
/// </summary>
public class ChatV2 : ChatV1
{
    public override byte ProtocolVersion { get { return 2; } }
}

public class MultiplayerTests
{
    static MultiplayerSettings Settings()
    {
        // A new settings object per call; only the two chat classes are listed, yet StatusMessage
        // still decodes, as the first test shows.
        return new MultiplayerSettings(new GooglePlayGamesMultiplayerSettings("id"), new EditorMultiplayerSettings(), new List<MessageBase> { new ChatV1(), new ChatV2() });
    }

    [Fact]
    public void ChatMessage_EncodesHeaderAndText_AndDecodesBackByTypeAndProtocol()
    {
        // 258 is 0x0102, too big for one byte, so the test shows the number taking four bytes in
        // the header.
        var chat = new ChatV1("hé") { MessageNumber = 258 };
        var bytes = chat.ToNetwork();
        var text = System.Text.Encoding.UTF8.GetBytes("hé");
        // Layout: type byte, protocol byte, the uint message number, the uint byte length of the
        // UTF-8 text, then the text; "hé" is 3 UTF-8 bytes because é takes two, so the length
        // field holds 3 and the whole message is 2+4+4+3 = 13 bytes.
        var expected = new byte[] { 5, 1 }.Concat(BitConverter.GetBytes(258u)).Concat(BitConverter.GetBytes((uint)text.Length)).Concat(text);
        Assert.Equal(expected, bytes);

        var back = Assert.IsType<ChatV1>(Settings().MessageFactory.FromNetwork(bytes));
        Assert.Equal("hé", back.Data);
        Assert.Equal(258u, back.MessageNumber);

        // StatusMessage is not in the factory's list, yet it decodes and is recognized, keeping
        // its message number 7.
        var status = Settings().MessageFactory.FromNetwork(new StatusMessage { MessageNumber = 7 }.ToNetwork());
        Assert.True(StatusMessage.IsStatusMessage(status));
        Assert.Equal(7u, status.MessageNumber);
        // The first 9 bytes stop inside the length field (2 header + 4 number + 3 of its 4 bytes),
        // and the factory throws MessageException.
        Assert.Throws<MessageException>(() => Settings().MessageFactory.FromNetwork(bytes.Take(9).ToArray()));
        // The factory picks the class by type and protocol; an unknown one is refused.
        Assert.IsType<ChatV2>(Settings().MessageFactory.FromNetwork(new ChatV2().ToNetwork()));
        // Protocol 3 with type 5 matches no listed class, so the factory refuses it.
        bytes[1] = 3;
        Assert.Throws<MessageException>(() => Settings().MessageFactory.FromNetwork(bytes));
    }

    [Fact]
    public void Match_TellsOrderAndOnlineStateOfEachSender()
    {
        var received = new List<string>();
        var game = new GooglePlayGamesMultiplayerGame(Settings(), new MultiplayerGameSettings(
            messageReceivedDelegate: (sender, m, inOrder, online) => received.Add(sender.Identifier + m.MessageNumber + (inOrder ? " in order" : " late") + (online ? " online" : " offline"))));
        // Each call sets the number before encoding and hands the bytes to the game as a received
        // packet, so the game sees only the wire form.
        Action<string, IMessage, uint> receive = (sender, m, number) => { m.MessageNumber = number; game.OnRealTimeMessageReceived(true, sender, m.ToNetwork()); };

        game.OnPeersConnected(new[] { "a" });
        // Order is kept per sender by message number: 2 comes first and is in order, then 1 is
        // older than 2 and is reported late.
        receive("a", new ChatV1("x"), 2);
        receive("a", new ChatV1("x"), 1);
        // The status message reaches the game but not the delegate: it is absent from the expected
        // list.
        receive("a", new StatusMessage(), 3);
        // "b" never connected, so it is reported offline; its numbering is its own, so its 1 is in
        // order even after a's 2.
        receive("b", new ChatV1("x"), 1);
        game.OnPeersDisconnected(new[] { "a" });
        // After the disconnect a's messages still arrive but are marked offline; 4 is above 2, so
        // it is in order.
        receive("a", new ChatV1("x"), 4);

        Assert.Equal(new[] { "a2 in order online", "a1 late online", "b1 in order offline", "a4 in order offline" }, received);
    }

    /// <summary>
    /// Worked cases: "true,25" gives True/25; "(1,30)" reads 1 inside brackets as true; "[0],5"
    /// reads 0 as false; "maybe,3" has no readable flag and "25" no second part, so both parse to
    /// null.
    /// </summary>
    [Theory]
    [InlineData("true,25", "True/25")]
    [InlineData("(1,30)", "True/30")]
    [InlineData("[0],5", "False/5")]
    [InlineData("maybe,3", null)]
    [InlineData("25", null)]
    public void SurveyCharacteristics_ParseShortSurveyAndPrice(string fromServer, string expected)
    {
        // Pollfish's SDK hands this string to the (internal) parser; nothing else reaches it.
        var type = typeof(PollfishSettings).Assembly.GetType("CalbeVio.Ads.Survey.Pollfish.SurveyCharacteristics");
        // parse is static, so it is invoked without an instance; a null return means the string
        // was refused.
        var parsed = type.GetMethod("parse").Invoke(null, new object[] { fromServer });
        Assert.Equal(expected, parsed == null ? null : type.GetProperty("ShortSurvey").GetValue(parsed) + "/" + type.GetProperty("Price").GetValue(parsed));
    }

    [Fact]
    public void SurveyReward_IsRevenueTimesMultiplierRoundedUp_CappedAtMax()
    {
        var settings = new PollfishSettings("", "", "", 0.5f, 10);
        // Revenue 3 times 0.5 is 1.5, rounded up to 2.
        Assert.Equal(2, settings.GetReward(3));
        // 100 times 0.5 is 50, above the maximum 10, so 10 is given.
        Assert.Equal(10, settings.GetReward(100));
    }
}

/// <summary>
/// One public field and one property, so the binding test covers both kinds of member.
/// </summary>
public class Holder
{
    public int Count = 1;
    public string Name { get; set; }
}

[Collection("engine")]
public class EngineFrameworkTests
{
    /// <summary>
    /// xUnit builds the class once per test, so every test starts from an emptied engine and a new
    /// data folder.
    /// </summary>
    public EngineFrameworkTests() { Engine.Fresh(); }

    [Fact]
    public void SupportCode_ResolvesItsCaseOnce_AndPersistsTheNextCase()
    {
        int resets = 0;
        List<List<string>> persisted = null;
        // The fourth argument receives the state whenever support persists it; "reset" counts its
        // runs and "broken" throws, to cover both outcomes.
        var settings = new SupportSettings("a@b.example", "case", null, state => persisted = state, new List<SupportResolution> {
            new SupportResolution("reset", () => resets++), new SupportResolution("broken", () => { throw new InvalidOperationException(); }) });
        settings.Init();
        var support = settings.GetSupport();
        // For "guid" the next case number the support accepts is 3.
        support.InjectPersistentState(new List<List<string>> { new List<string> { "guid", "3" } });

        // A code for case 2 is refused: only the stored next number resolves.
        Assert.Equal(ResolveSupportCaseResult.InvalidCode, support.ResolveSupportCase(support.CreateSupportCode("guid", 2, "reset")));
        var code = support.CreateSupportCode("guid", 3, "reset");
        Assert.Equal(ResolveSupportCaseResult.Resolved, support.ResolveSupportCase(code));
        Assert.Equal(1, resets);
        // After resolving case 3 the persisted state moves on to 4, so the same code, tried again
        // below, is invalid.
        Assert.Equal(new[] { "guid", "4" }, persisted[0]);
        Assert.Equal(ResolveSupportCaseResult.InvalidCode, support.ResolveSupportCase(code));
        // The throwing resolution comes back as Error instead of an exception reaching the caller.
        Assert.Equal(ResolveSupportCaseResult.Error, support.ResolveSupportCase(support.CreateSupportCode("guid", 4, "broken")));
    }

    [Fact]
    public void CompoundBinding_ReadsAndWritesFieldsAndPropertiesByPath()
    {
        var bindings = DataBindingManagerV2.Instance;
        var holder = new Holder { Name = "n" };
        bindings.AddOrGet("h", holder);
        int changes = 0;
        bindings.AddListener("h", () => changes++);

        // Both "." and ";" work as the path separator, one reaching the field and the other the
        // property.
        Assert.Equal(1, bindings.GetValue(new CompoundDataBinding("h.Count")).Value);
        Assert.Equal("n", bindings.GetValue(new CompoundDataBinding("h;Name")).Value);
        Assert.Equal(BindingResults.BindingExists, bindings.SetValue(new CompoundDataBinding("h.Count"), 5).Result);
        Assert.Equal(BindingResults.BindingExists, bindings.SetValue(new CompoundDataBinding("h;Name"), "m").Result);
        // Writing "m" a second time still answers BindingExists, but the listener count shows it
        // is not a change: Count 1→5 and Name n→m give 2, the repeat adds none.
        Assert.Equal(BindingResults.BindingExists, bindings.SetValue(new CompoundDataBinding("h;Name"), "m").Result);
        Assert.Equal(5, holder.Count);
        Assert.Equal("m", holder.Name);
        Assert.Equal(2, changes);

        Assert.Equal(BindingResults.BindingNotFound, bindings.GetValue(new CompoundDataBinding("x.Count")).Result);
        // A member missing on a known root is reported as WritingNotPermitted, not
        // BindingNotFound.
        Assert.Equal(BindingResults.WritingNotPermitted, bindings.SetValue(new CompoundDataBinding("h.Missing"), 1).Result);
        // Registered through a getter, the same object becomes read-only: the write is refused and
        // Count stays 5.
        bindings.AddOrGet<Holder>("observed", () => holder);
        Assert.Equal(BindingResults.WritingNotPermitted, bindings.SetValue(new CompoundDataBinding("observed.Count"), 6).Result);
        Assert.Equal(5, holder.Count);
    }
}
